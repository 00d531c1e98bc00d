/*
 * Sends progress updates to subscribers. Raise builds a ProgressMessage from a title, a hide flag,
 * a progress number and an optional cancel action, then fires Occurred.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.Progress
{
    public class ProgressInteraction : IProgressInteraction
    {
        public event EventHandler<MvxValueEventArgs<ProgressMessage>> Occurred;

        /// <summary>
        /// Thanks to the defaults, Raise("x") sends title x with progress 0, hide false and no
        /// cancel action; nothing is sent when no handler is attached.
        /// </summary>
        public void Raise(string title, bool hide = false, int progress = 0, Action cancelAction = null)
        {
            var handler = Occurred;
            if (handler != null)
            {
                handler(this, new MvxValueEventArgs<ProgressMessage>(new ProgressMessage(title, hide, progress, cancelAction)));
            }
        }
    }

    public class ProgressMessage
    {
        public ProgressMessage(string title, bool hide = false, int progress = 0, Action cancelAction = null)
        {
            Title = title;
            Hide = hide;
            Progress = progress;
            CancelAction = cancelAction;
        }

        public string Title { get; set; }
        public bool Hide { get; set; }
        public int Progress { get; set; }

        public Action CancelAction { get; set; }
    }
}
