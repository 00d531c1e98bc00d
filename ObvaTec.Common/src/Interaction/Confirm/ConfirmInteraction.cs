/*
 * Asks subscribers to show a confirmation. Each Raise overload builds a ConfirmMessage carrying
 * the title, the text, an optional colour and optional confirm and cancel actions, then passes it
 * through Occurred. Nothing here invokes the actions; that is left to whoever handles Occurred.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.Confirm
{
    public class ConfirmInteraction : IConfirmInteraction
    {
        public event EventHandler<MvxValueEventArgs<ConfirmMessage>> Occurred;

        public void Raise(string title, string message, Action onConfirmAction = null, Action onCancelAction = null)
        {
            // Reading the event into a local keeps the null check and the call on one snapshot of
            // the handler list.
            var handler = Occurred;
            handler?.Invoke(this, new MvxValueEventArgs<ConfirmMessage>(new ConfirmMessage(title, message, onConfirmAction, onCancelAction)));
        }

        public void Raise(string title, string message, Cirrious.CrossCore.UI.MvxColor color, Action onConfirmAction = null, Action onCancelAction = null)
        {
            var handler = Occurred;
            handler?.Invoke(this, new MvxValueEventArgs<ConfirmMessage>(new ConfirmMessage(title, message, color, onConfirmAction, onCancelAction)));
        }
    }

    public class ConfirmMessage
    {
        public ConfirmMessage(string title, string contents, Action onConfirmAction = null, Action onCancelAction = null)
        {
            Contents = contents;
            OnConfirmAction = onConfirmAction;
            OnCancelAction = onCancelAction;
            Title = title;
        }

        /// <summary>
        /// Only this constructor sets Color; with the other one, Color keeps its default.
        /// </summary>
        public ConfirmMessage(string title, string contents, Cirrious.CrossCore.UI.MvxColor color, Action onConfirmAction = null, Action onCancelAction = null)
        {
            Contents = contents;
            Title = title;
            Color = color;
            OnConfirmAction = onConfirmAction;
            OnCancelAction = onCancelAction;
        }

        public string Title { get; private set; }
        public string Contents { get; private set; }

        public Cirrious.CrossCore.UI.MvxColor Color { get; set; }

        /// <summary>
        /// This action, like OnCancelAction, is null when the caller passed none, so handlers must
        /// check before invoking it.
        /// </summary>
        public Action OnConfirmAction { get; private set; }

        public Action OnCancelAction { get; private set; }
    }
}
