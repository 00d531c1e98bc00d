/*
 * Tells subscribers whether a timer has started. The flag passed to Raise becomes
 * StartTimerMessage.Start and travels through Occurred; with no subscribers, nothing is sent.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.StartTimer
{
    public class StartTimerInteraction : IStartTimerInteraction
    {
        public event EventHandler<MvxValueEventArgs<StartTimerMessage>> Occurred;

        public void Raise(bool started)
        {
            Occurred?.Invoke(this, new MvxValueEventArgs<StartTimerMessage>(new StartTimerMessage(started)));
        }
    }

    public class StartTimerMessage
    {
        public StartTimerMessage(bool started)
        {
            Start = started;
        }

        public bool Start { get; set; }
    }
}
