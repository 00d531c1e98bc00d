/*
 * The fields type and sdp match the JSON keys of a WebRTC session description.
 */
namespace ObvaTec.Common.Model.VideoMeeting
{
    public class Sdp
    {
        public string type { get; set; }
        public string sdp { get; set; }
    }
}
