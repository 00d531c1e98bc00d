 /*
  * Payload-free messenger message signalling that the socket came online.
  */
 using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Messages
{
    public class SocketOnlineMessage : MvxMessage
    {
        public SocketOnlineMessage(object sender) : base(sender)
        {

        }
    }
}
