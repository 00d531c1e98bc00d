/*
 * Adapter exposing an FM.IceLink conference through the app's IConference interface. Incoming
 * candidates and offer/answers are copied field by field into IceLink types and handed over with
 * the peer id. IceLink's outgoing link events are copied back into the app's model types before
 * they reach the assigned callbacks. Link and Unlink pass the peer id straight through. Every
 * member uses the wrapped conference, so only instances built with a conference can be used.
 */
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using System;

namespace ObvaTec.Droid.Service.VideoMeeting
{
    public class Conference : IConference
    {
        FM.IceLink.Conference _conference;
        Action<OfferAnswer, string> _onLinfOfferAnswer;
        Action<Candidate, string> _onLinkCandidate;

        public Conference() { }
        public Conference(FM.IceLink.Conference conference)
        {
            _conference = conference;
        }

        public void ReceiveCandidate(Candidate candidate, string peerId){
            _conference.ReceiveCandidate(new FM.IceLink.Candidate
                {
                    SdpCandidateAttribute = candidate.candidate,
                    SdpMediaIndex = candidate.sdpMLineIndex
                }, 
                peerId);
        }
        public void ReceiveOfferAnswer(OfferAnswer offerAnswer, string peerId)
        {
            _conference.ReceiveOfferAnswer(new FM.IceLink.OfferAnswer
                {
                    IsOffer = offerAnswer.IsOffer,
                    SdpMessage = offerAnswer.SdpMessage,
                    TieBreaker = offerAnswer.TieBreaker
                },
                peerId);
        }

        public Action<OfferAnswer, string> OnLinkOfferAnswer
        {
            get { return _onLinfOfferAnswer; }
            // Each assignment subscribes a handler to the IceLink event; the handler reads the
            // field when the event fires, so assigning null stops forwarding.
            set
            {
                _onLinfOfferAnswer = value;
                _conference.OnLinkOfferAnswer += s => { 
                    if(_onLinfOfferAnswer != null)
                        _onLinfOfferAnswer(new OfferAnswer{
                            IsOffer = s.OfferAnswer.IsOffer,
                            SdpMessage = s.OfferAnswer.SdpMessage,
                            TieBreaker = s.OfferAnswer.TieBreaker
                        },
                        s.PeerId);
                };
            }
        }

        public Action<Candidate, string> OnLinkCandidate
        {
            get { return _onLinkCandidate; }
            set
            {
                _onLinkCandidate = value;
                // SdpMediaIndex is nullable; a candidate without one makes .Value throw inside the
                // handler.
                _conference.OnLinkCandidate += s => {
                    if (_onLinkCandidate != null)
                        _onLinkCandidate(new Candidate
                        {
                            candidate = s.Candidate.SdpCandidateAttribute,
                            sdpMLineIndex = s.Candidate.SdpMediaIndex.Value
                        },
                        s.PeerId);
                };
            }
        }

        public void Link(string peerId)
        {
            _conference.Link(peerId);
        }

        public void Unlink(string peerId)
        {
            _conference.Unlink(peerId);
        }
    }
}
