/*
 * Schedules local notifications as one-shot alarms that broadcast to a receiver chosen by the
 * notification's type, and cancels them again. Each alarm's PendingIntent is keyed by receiver
 * class plus request code: 0 for downloads, the event id for events and the message id for
 * messages. Cancelling rebuilds an intent with the same receiver and code so the system matches
 * the one made at scheduling. It then cancels the PendingIntent, the alarm and any notification
 * shown under that code.
 */
using System;
using ObvaTec.Common.Services.Notifications;
using Android.App;
using Android.Content;
using Android.Net;
using ObvaTec.Droid.Receivers;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Exceptions;
using ObvaTec.Common.Services;
using Android.Media;

namespace ObvaTec.Droid.Utils
{
    public class DroidNotificationRegistry : INotificationRegistry
    {
        /// <summary>
        /// Fixed request code, so there is at most one pending download alarm; scheduling another
        /// replaces it.
        /// </summary>
        const int RequestCodeForDownloadNotifications = 0;

        public void CancelDownloadNotification()
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            Type type = typeof(DownloadReceiver);
            Intent notificationIntent = new Intent(context, type);
            // With UpdateCurrent the system returns an existing match or creates one, so a
            // PendingIntent is obtained here and then cancelled.
            var pendingIntent = PendingIntent.GetBroadcast(context, RequestCodeForDownloadNotifications, notificationIntent, PendingIntentFlags.UpdateCurrent);
            if (pendingIntent == null)
            {
                return;
            }

            pendingIntent.Cancel();

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            // Removes a shown notification that was posted with the same numeric id as the request
            // code.
            notificationManager.Cancel(RequestCodeForDownloadNotifications);
        }

        public void Schedule(string alertAction, string alertBody, bool includeSound, int? appplicationIconBadgeNumber, LocalNotification notification)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            PendingIntent pendingIntent = CreatePendingIntent(context, notification, includeSound);

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            var beginOfDate = new DateTime(1970, 01, 01);
            // Converts the trigger time to milliseconds since the Unix epoch, as AlarmManager
            // expects for Rtc: a When of 1970-01-01 00:00:10 UTC gives 10000.
            long date = (long)(notification.When.ToUniversalTime() - beginOfDate).TotalMilliseconds;
            long current = (long)(DateTime.Now.ToUniversalTime() - beginOfDate).TotalMilliseconds;
            // Rtc alarms use wall-clock time and do not wake a sleeping device. An alarm set
            // earlier with the same receiver and code is replaced, because its PendingIntent
            // matches.
            alarmManager.Set(AlarmType.Rtc, date, pendingIntent);
        }

        public void CancelForEventId(int id)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            Type type = typeof(ReminderReceiver);
            Intent notificationIntent = new Intent(context, type);

            // NoCreate only looks up an existing PendingIntent; null means nothing was scheduled
            // for this id, so there is nothing to cancel.
            var pendingIntent = PendingIntent.GetBroadcast(context, id, notificationIntent, PendingIntentFlags.NoCreate);
            if (pendingIntent == null)
            {
                return;
            }

            // Cancelling both the PendingIntent and the alarm stops a pending delivery; cancelling
            // the notification id removes one that is already shown.
            pendingIntent.Cancel();

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(id);
        }

        public void CancelForMessageId(int id)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            Type type = typeof(MessageReceiver);
            Intent notificationIntent = new Intent(context, type);

            // Same lookup-and-cancel sequence as for events, but matched against MessageReceiver,
            // so an event and a message that share an id are separate PendingIntents.
            var pendingIntent = PendingIntent.GetBroadcast(context, id, notificationIntent, PendingIntentFlags.NoCreate);
            if (pendingIntent == null)
            {
                return;
            }

            pendingIntent.Cancel();

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(id);
        }

        /// <summary>
        /// Builds the broadcast PendingIntent for one notification, choosing receiver, extras and
        /// request code by its runtime type. UpdateCurrent gives an existing PendingIntent with the
        /// same receiver and code these new extras instead of making a second one, since extras are
        /// not part of PendingIntent matching.
        /// </summary>
        static PendingIntent CreatePendingIntent(Context context, LocalNotification localNotification, bool includeSound)
        {
            if (localNotification is DownloadNotification)
            {
                Intent notificationIntent = new Intent(context, typeof(DownloadReceiver));
                notificationIntent.PutExtra("reminder_type", 2);
                // The schedule time travels as DateTime ticks, in 100-nanosecond units since
                // 0001-01-01, alongside a distinct reminder_type value per branch.
                notificationIntent.PutExtra("scheduled_for_ticks", localNotification.When.Ticks);
                notificationIntent.PutExtra("download_event_summary", "Fensabex Care needs to update reminders".Local());
                notificationIntent.PutExtra("download_event_title", "app_name".Local());
                notificationIntent.PutExtra("include_sound", includeSound);
                var pendingIntent = PendingIntent.GetBroadcast(context, RequestCodeForDownloadNotifications, notificationIntent, PendingIntentFlags.UpdateCurrent);
                return pendingIntent;
            }
            else if (localNotification is EventNotification)
            {
                EventNotification eventLocalNotification = (EventNotification)localNotification;
                var alertIntent = new Intent(context, typeof(ReminderReceiver));
                alertIntent.PutExtra("reminder_type", 1);
                alertIntent.PutExtra("scheduled_for_ticks", localNotification.When.Ticks);
                alertIntent.PutExtra("reminder_event_uid", eventLocalNotification.EventId);
                alertIntent.PutExtra("reminder_event_summary", eventLocalNotification.Summary);
                alertIntent.PutExtra("reminder_event_title", "app_name".Local());
                alertIntent.PutExtra("include_sound", includeSound);
                // The event id doubles as the request code, so each event has its own alarm and
                // rescheduling an event overwrites its previous one.
                var pendingIntent = PendingIntent.GetBroadcast(context, eventLocalNotification.EventId, alertIntent, PendingIntentFlags.UpdateCurrent);
                return pendingIntent;
            }
            else if (localNotification is MessageNotification)
            {
                MessageNotification messageLocalNotification = (MessageNotification)localNotification;
                var alertIntent = new Intent(context, typeof(MessageReceiver));
                alertIntent.PutExtra("reminder_type", 3);
                alertIntent.PutExtra("scheduled_for_ticks", localNotification.When.Ticks);
                alertIntent.PutExtra("message_uid", messageLocalNotification.MessageId);
                alertIntent.PutExtra("message_text", messageLocalNotification.MessageText);
                alertIntent.PutExtra("message_sender", messageLocalNotification.MessageSender);
                var pendingIntent = PendingIntent.GetBroadcast(context, messageLocalNotification.MessageId, alertIntent, PendingIntentFlags.UpdateCurrent);
                return pendingIntent;
            }
            // Any other LocalNotification subtype is rejected with an exception rather than
            // scheduled.
            throw new MvxException("Unknown notification type {0}", localNotification.GetType().Name);
        }
    }
}
