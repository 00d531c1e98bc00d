/*
 * Alarm receiver for download notices. The notification object carries no data, and the status bar
 * title and text come from the intent's download extras.
 */
using Android.Content;
using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid.Receivers
{
    [BroadcastReceiver(Label = "Fensabex Care")]
    public class DownloadReceiver : AlarmReceiver
    {
        protected override LocalNotification Read(Intent intent)
        {
            return new DownloadNotification();
        }

        protected override int NotificationId(LocalNotification notification)
        {
            // Every download notice uses id 0, so a newer one replaces the previous one in the
            // status bar.
            return 0;
        }

        protected override string Title(Intent intent)
        {
            return intent.GetStringExtra("download_event_title");
        }

        protected override string Text(Intent intent)
        {
            return intent.GetStringExtra("download_event_summary");
        }
    }
}
