/*
 * Declares the two-button prompt request on top of the generic Occurred event, which carries a
 * DetailMessage.
 */
using System;

namespace ObvaTec.Common.Interaction.Detail
{
    public interface IDetailInteraction : IInteractionEvent<DetailMessage>
    {
        void Raise(string title, string yesButtonText, string noButtonText, Action<string> yesAction = null, Action noAction = null);
    }
}
