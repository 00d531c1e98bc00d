/*
 * Raises a parameterless Occurred event; the null-conditional call means Raise does nothing when
 * no handler is attached.
 */
using System;

namespace ObvaTec.Common.Interaction.AfterSubmit
{
    public class AfterSubmitInteraction : IAfterSubmitInteraction
    {
        public event EventHandler Occurred;

        public void Raise()
        {
            Occurred?.Invoke(this, new EventArgs());
        }
    }
}
