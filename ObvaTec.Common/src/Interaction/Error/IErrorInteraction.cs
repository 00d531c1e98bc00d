/*
 * Error event with ErrorMessage payload; the overloads differ in an optional colour and in whether
 * a cancel action can be passed besides the finish action.
 */
using System;

namespace ObvaTec.Common.Interaction.Error
{
    public interface IErrorInteraction : IInteractionEvent<ErrorMessage>
    {
        void Raise(string title, string message, Action onFinishAction);
        void Raise(string title, string message, Cirrious.CrossCore.UI.MvxColor color, Action onFinishAction = null);
        void Raise(string title, string message, Action onFinishAction = null, Action onCancelAction = null);
    }
}
