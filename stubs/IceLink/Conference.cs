// Stand-in for FM.IceLink: a conference of peer links that only trades offers and answers through its events (no ICE, no media).
using System;

namespace FM.IceLink
{
	public class Candidate
	{
		public string SdpCandidateAttribute { get; set; }
		public int? SdpMediaIndex { get; set; }
	}

	public class OfferAnswer
	{
		public bool IsOffer { get; set; }
		public string SdpMessage { get; set; }
		public string TieBreaker { get; set; }
	}

	public class LinkOfferAnswerArgs
	{
		public OfferAnswer OfferAnswer { get; set; }
		public string PeerId { get; set; }
	}

	public class LinkCandidateArgs
	{
		public Candidate Candidate { get; set; }
		public string PeerId { get; set; }
	}

	public class Conference
	{
		public event Action<LinkOfferAnswerArgs> OnLinkOfferAnswer;
		public event Action<LinkCandidateArgs> OnLinkCandidate;

		// Linking a peer starts with an offer; an offer received is answered.
		public void Link(string peerId)
		{
			Send(true, peerId);
		}

		public void Unlink(string peerId)
		{
		}

		public void ReceiveOfferAnswer(OfferAnswer offerAnswer, string peerId)
		{
			if (offerAnswer.IsOffer)
				Send(false, peerId);
		}

		public void ReceiveCandidate(Candidate candidate, string peerId)
		{
		}

		private void Send(bool isOffer, string peerId)
		{
			OnLinkOfferAnswer?.Invoke(new LinkOfferAnswerArgs { OfferAnswer = new OfferAnswer { IsOffer = isOffer, SdpMessage = "v=0\r\n", TieBreaker = Guid.NewGuid().ToString() }, PeerId = peerId });
		}
	}
}
