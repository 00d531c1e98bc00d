/*
 * Passes a reminder id to Occurred subscribers, wrapped in a ReminderNotificationMessage. This
 * message type is separate from the messenger message of the same name in ObvaTec.Common.Messages.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.ReminderNotification
{
    public class ReminderNotificationInteraction : IReminderNotificationInteraction
    {
        public void Raise(int id)
        {
            var handler = Occurred;
            if (handler != null)
            {
                handler(this, new MvxValueEventArgs<ReminderNotificationMessage>(new ReminderNotificationMessage(id)));
            }
        }

        public event EventHandler<MvxValueEventArgs<ReminderNotificationMessage>> Occurred;
    }

    public class ReminderNotificationMessage
    {
        public ReminderNotificationMessage(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}
