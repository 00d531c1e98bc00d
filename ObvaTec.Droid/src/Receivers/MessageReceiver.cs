/*
 * Alarm receiver for messages. It rebuilds a MessageNotification from the intent's message extras
 * and shows the sender as the status bar title and the message text as the body.
 */
using Android.Content;
using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid.Receivers
{
    [BroadcastReceiver(Label = "Fensabex Care")]
    public class MessageReceiver : AlarmReceiver
    {
        protected override LocalNotification Read(Intent intent)
        {
            // A missing message_uid extra reads as 0.
            return new MessageNotification
            {
                MessageId = intent.GetIntExtra("message_uid", 0),
                MessageText = intent.GetStringExtra("message_text"),
                MessageSender = intent.GetStringExtra("message_sender")
            };
        }

        protected override int NotificationId(LocalNotification notification)
        {
            // The message id doubles as the status bar id, so different messages get separate
            // entries and a repeat of an id replaces its entry. The cast relies on Read having
            // built a MessageNotification.
            return ((MessageNotification)notification).MessageId;
        }

        protected override string Title(Intent intent)
        {
            return intent.GetStringExtra("message_sender");
        }

        protected override string Text(Intent intent)
        {
            return intent.GetStringExtra("message_text");
        }
    }
}
