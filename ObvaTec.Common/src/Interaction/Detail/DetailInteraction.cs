/*
 * Requests a two-button prompt. Raise builds a DetailMessage with the title, both button texts and
 * the optional actions, and hands it to Occurred subscribers; with no subscribers, nothing
 * happens.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.Detail
{
    public class DetailInteraction : IDetailInteraction
    {
        public event EventHandler<MvxValueEventArgs<DetailMessage>> Occurred;

        public void Raise(string title, string yesButtonText, string noButtonText, Action<string> yesAction = null, Action noAction = null)
        {
            var handler = Occurred;
            handler?.Invoke(this, new MvxValueEventArgs<DetailMessage>(new DetailMessage(title, yesButtonText, noButtonText, yesAction, noAction)));
        }

    }

    public class DetailMessage
    {
        public DetailMessage(string title, string yesButtonText, string noButtonText, Action<string> onConfirmAction = null, Action onCancelAction = null)
        {
            OnConfirmAction = onConfirmAction;
            OnCancelAction = onCancelAction;
            YesButtonText = yesButtonText;
            NoButtonText = noButtonText;
            Title = title;
        }

        public string Title { get; private set; }
        public string YesButtonText { get; set; }

        public string NoButtonText { get; set; }

        /// <summary>
        /// Unlike OnCancelAction, this action takes a string, so the confirm path can pass text
        /// back to the caller; either action may be null.
        /// </summary>
        public Action<string> OnConfirmAction { get; private set; }

        public Action OnCancelAction { get; private set; }
    }
}
