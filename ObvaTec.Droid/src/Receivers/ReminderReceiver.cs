/*
 * Alarm receiver for event reminders. It rebuilds an EventNotification from the reminder extras,
 * and the status bar shows the event title with its summary.
 */
using Android.Content;
using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid.Receivers
{
    [BroadcastReceiver(Label = "Fensabex Care")]
    public class ReminderReceiver : AlarmReceiver
    {
        protected override LocalNotification Read(Intent intent)
        {
            // A missing reminder_event_uid extra reads as 0.
            return new EventNotification
            {
                EventId = intent.GetIntExtra("reminder_event_uid", 0),
                Summary = intent.GetStringExtra("reminder_event_summary")
            };
        }

        protected override int NotificationId(LocalNotification notification)
        {
            // The event id doubles as the status bar id, so each event keeps one entry. The cast
            // relies on Read having built an EventNotification.
            return ((EventNotification)notification).EventId;
        }

        protected override string Title(Intent intent)
        {
            return intent.GetStringExtra("reminder_event_title");
        }

        protected override string Text(Intent intent)
        {
            return intent.GetStringExtra("reminder_event_summary");
        }
    }
}
