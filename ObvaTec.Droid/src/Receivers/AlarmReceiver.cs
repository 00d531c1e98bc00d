using System;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid.Receivers
{
    /// <summary>
    /// Turns an alarm set by DroidNotificationRegistry back into its local notification and routes it to
    /// the activity in the foreground; with none there, it goes to the status bar under the id the
    /// registry cancels it by.
    /// </summary>
    public abstract class AlarmReceiver : BroadcastReceiver
    {
        protected abstract LocalNotification Read(Intent intent);

        protected abstract int NotificationId(LocalNotification notification);

        protected abstract string Title(Intent intent);

        protected abstract string Text(Intent intent);

        public override void OnReceive(Context context, Intent intent)
        {
            var notification = Read(intent);
            notification.When = new DateTime(intent.GetLongExtra("scheduled_for_ticks", DateTime.Now.Ticks));

            if (Mvx.CanResolve<INotificationRouter>() && Mvx.Resolve<INotificationRouter>().Route(notification))
                return;

            var openApp = new Intent(context, typeof(SplashScreen));
            var pendingIntent = PendingIntent.GetActivity(context, 0, openApp, PendingIntentFlags.UpdateCurrent);
            var notif = new Notification.Builder(context).SetContentTitle(Title(intent)).SetContentText(Text(intent)).SetSmallIcon(Resource.Drawable.Icon).SetContentIntent(pendingIntent).Build();
            notif.Flags = NotificationFlags.AutoCancel;
            if (intent.GetBooleanExtra("include_sound", false))
                notif.Defaults = NotificationDefaults.Sound;
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(NotificationId(notification), notif);
        }
    }
}
