/*
 * Raises a parameterless Occurred event; with no handler attached, the null-conditional call makes
 * Raise a no-op.
 */
using System;

namespace ObvaTec.Common.Interaction.BeforeSubmit
{
    public class BeforeSubmitInteraction : IBeforeSubmitInteraction
    {
        public event EventHandler Occurred;

        public void Raise()
        {
            Occurred?.Invoke(this, new EventArgs());
        }
    }
}
