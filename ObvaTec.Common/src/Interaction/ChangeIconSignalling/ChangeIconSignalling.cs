/*
 * Raises Occurred carrying an online flag, which is true when Raise is called without an argument;
 * nothing is sent without subscribers.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.ChangeIconSignalling
{
    public class ChangeIconSignalling : IChangeIconSignalling
    {
        public event EventHandler<MvxValueEventArgs<bool>> Occurred;

        public void Raise(bool online = true)
        {
            Occurred?.Invoke(this, new MvxValueEventArgs<bool>(online));
        }
    }
}
