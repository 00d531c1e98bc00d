/*
 * Fires the parameterless Occurred event through the MvvmCross Raise extension, passing this
 * instance as the sender.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.ManualInput
{
    public class ManualInputInteraction : IManualInputInteraction
    {
        public event EventHandler Occurred;

        public void Raise()
        {
            Occurred.Raise(this);
        }
    }
}
