/*
 * Messenger message carrying a reminder id from its sender to subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Messages
{
    public class ReminderNotificationMessage : MvxMessage
    {
        public int Id { get; private set; }

        public ReminderNotificationMessage(object sender, int id) : base(sender)
        {
            Id = id;
        }
    }
}
