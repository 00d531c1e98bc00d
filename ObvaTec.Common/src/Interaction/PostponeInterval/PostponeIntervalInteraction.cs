/*
 * Asks subscribers to pick a postpone interval. Raise wraps the success callback and the optional
 * cancel callback in a PostponeIntervalResult and passes it through Occurred; the subscriber later
 * calls IntervalChosen or Canceled on it. Without subscribers, neither callback runs.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.PostponeInterval
{
    public class PostponeIntervalInteraction : IPostponeIntervalInteraction
    {
        public void Raise(Action<TimeSpan> success, Action cancelled = null)
        {
            var handler = Occurred;
            if (handler != null)
            {
                handler(this, new MvxValueEventArgs<IPostponeIntervalResult>(new PostponeIntervalResult(success, cancelled)));
            }
        }

        public event EventHandler<MvxValueEventArgs<IPostponeIntervalResult>> Occurred;
    }

    public class PostponeIntervalResult : IPostponeIntervalResult
    {
        private readonly Action<TimeSpan> _intervalChosen;
        private readonly Action _cancelled;

        public PostponeIntervalResult(Action<TimeSpan> intervalChosen, Action cancelled = null)
        {
            _intervalChosen = intervalChosen;
            _cancelled = cancelled;
        }

        public void IntervalChosen(TimeSpan time)
        {
            _intervalChosen(time);
        }

        /// <summary>
        /// The cancel callback is optional, so this method is a no-op when none was given, whereas
        /// IntervalChosen calls its callback directly.
        /// </summary>
        public void Canceled()
        {
            _cancelled?.Invoke();
        }
    }
}
