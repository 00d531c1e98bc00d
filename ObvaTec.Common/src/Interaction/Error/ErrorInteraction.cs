/*
 * Asks subscribers to show an error. Three Raise overloads each build an ErrorMessage with a title
 * and text, plus one of the following: a colour, a finish action, or both finish and cancel
 * actions. Each overload then fires Occurred. No code here runs the actions; handlers decide when
 * to call them.
 */
using System;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Interaction.Error
{
    public class ErrorInteraction : IErrorInteraction
    {
        public event EventHandler<MvxValueEventArgs<ErrorMessage>> Occurred;

        /// <summary>
        /// A call with a title, a message and one action binds here rather than to the two-action
        /// overload, because C# prefers a candidate that needs no default arguments; OnCancelAction
        /// then stays null.
        /// </summary>
        public void Raise(string title, string message, Action onFinishAction)
        {
            var handler = Occurred;
            if (handler != null)
            {
                handler(this, new MvxValueEventArgs<ErrorMessage>(new ErrorMessage(title, message, onFinishAction)));
            }
        }

        public void Raise(string title, string message, MvxColor color, Action onFinishAction = null)
        {
            var handler = Occurred;
            handler?.Invoke(this, new MvxValueEventArgs<ErrorMessage>(new ErrorMessage(title, message, color, onFinishAction)));
        }

        /// <summary>
        /// This overload is reached by a call with only a title and a message, where both actions
        /// are null, or by a call that supplies a cancel action.
        /// </summary>
        public void Raise(string title, string message, Action onFinishAction = null, Action onCancelAction = null)
        {
            var handler = Occurred;
            handler?.Invoke(this, new MvxValueEventArgs<ErrorMessage>(new ErrorMessage(title, message, onFinishAction, onCancelAction)));
        }
    }

    public class ErrorMessage
    {
        public ErrorMessage(string title, string contents, Action onFinishAction = null)
        {
            Contents = contents;
            OnFinishAction = onFinishAction;
            Title = title;
        }

        public ErrorMessage(string title, string contents, MvxColor color, Action onFinishAction = null)
        {
            Contents = contents;
            OnFinishAction = onFinishAction;
            Title = title;
            Color = color;
        }

        /// <summary>
        /// Only the colour constructor sets Color; this constructor and the first leave it at its
        /// default.
        /// </summary>
        public ErrorMessage(string title, string contents, Action onFinishAction = null, Action onCancelAction = null)
        {
            Contents = contents;
            OnFinishAction = onFinishAction;
            OnCancelAction = onCancelAction;
            Title = title;
        }

        public string Title { get; private set; }
        public string Contents { get; private set; }

        public MvxColor Color { get; private set; }
        public Action OnFinishAction { get; private set; }

        public Action OnCancelAction { get; private set; }
    }
}
