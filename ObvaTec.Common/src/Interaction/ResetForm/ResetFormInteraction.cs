/*
 * Raise passes a new empty EventArgs to Occurred; with no subscribers it does nothing.
 */
using System;

namespace ObvaTec.Common.Interaction.ResetForm
{
    public class ResetFormInteraction : IResetFormInteraction
    {
        public event EventHandler Occurred;

        public void Raise()
        {
            Occurred?.Invoke(this, new EventArgs());
        }
    }
}
