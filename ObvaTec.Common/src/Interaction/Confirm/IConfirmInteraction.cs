/*
 * Confirm event with ConfirmMessage payload; the second Raise adds a colour, and the confirm and
 * cancel actions may both be left null.
 */
using System;

namespace ObvaTec.Common.Interaction.Confirm
{
    public interface IConfirmInteraction : IInteractionEvent<ConfirmMessage>
    {
        void Raise(string title, string message, Action onConfirmAction = null, Action onCancelAction = null);
        void Raise(string title, string message, Cirrious.CrossCore.UI.MvxColor color, Action onConfirmAction = null, Action onCancelAction = null);
    }
}
