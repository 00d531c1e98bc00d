/*
 * The property names match the JSON keys of a WebRTC ICE candidate exactly.
 */
namespace ObvaTec.Common.Model.VideoMeeting
{
    public class Candidate
    {
        public string candidate { get; set; }
        public string sdpMid { get; set; }
        public int sdpMLineIndex { get; set; }
    }
}
