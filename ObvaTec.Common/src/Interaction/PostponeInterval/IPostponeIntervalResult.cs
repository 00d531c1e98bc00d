/*
 * Declares how a postpone-interval request is answered: with a chosen interval, or by cancelling.
 */
using System;

namespace ObvaTec.Common.Interaction.PostponeInterval
{
    public interface IPostponeIntervalResult
    {
        void IntervalChosen(TimeSpan time);
        void Canceled();
    }
}
