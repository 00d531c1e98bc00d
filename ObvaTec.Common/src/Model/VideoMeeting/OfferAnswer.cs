/*
 * Holds an SDP text, a flag for whether it is an offer, and a tie-breaker string.
 */
namespace ObvaTec.Common.Model.VideoMeeting
{
    public class OfferAnswer
    {
        public bool IsOffer { get; set; }
        public string SdpMessage { get; set; }
        public string TieBreaker { get; set; }
    }
}
