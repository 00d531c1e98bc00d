/*
 * Raise returns the chosen TimeSpan through success; cancelled may be null.
 */
using System;

namespace ObvaTec.Common.Interaction.PostponeInterval
{
    public interface IPostponeIntervalInteraction : IInteractionEvent<IPostponeIntervalResult>
    {
        void Raise(Action<TimeSpan> success, Action cancelled = null);
    }
}
