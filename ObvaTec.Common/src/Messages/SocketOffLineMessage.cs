/*
 * Messenger message with no payload, signalling that the socket went offline.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Messages
{
    public class SocketOffLineMessage : MvxMessage
    {
        public SocketOffLineMessage(object sender) : base(sender)
        {

        }
    }
}
