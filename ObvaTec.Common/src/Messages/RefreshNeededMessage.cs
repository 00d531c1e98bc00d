/*
 * Messenger message announcing a refresh, with a flag telling receivers whether to force a
 * download.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Messages
{
    public class RefreshNeededMessage : MvxMessage
    {
        public bool ForceDownload { get; private set; }

        public RefreshNeededMessage(object sender, bool forceDownload) : base(sender)
        {
            ForceDownload = forceDownload;
        }
    }
}
