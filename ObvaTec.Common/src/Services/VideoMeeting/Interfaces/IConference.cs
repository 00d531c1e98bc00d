/*
 * Handles peer links in a video call. Link and Unlink manage a peer by id, and the Receive methods
 * take incoming candidates and offer/answers. Outgoing ones are passed to the OnLink callbacks,
 * which a caller assigns to forward them.
 */
using System;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.VideoMeeting;

namespace ObvaTec.Common.Services.VideoMeeting.Interfaces
{
    public interface IConference
    {
        void ReceiveCandidate(Candidate candidate, string peerId);

        void ReceiveOfferAnswer(OfferAnswer offerAnswer, string peerId);

        Action<OfferAnswer, string> OnLinkOfferAnswer { get; set; }

        Action<Candidate, string> OnLinkCandidate { get; set; }

        void Link(string peerId);

        void Unlink(string peerId);
    }
}
