/*
 * Turns an incoming GCM push into either a system notification or an in-app dialog, depending on
 * whether the app is in foreground mode. OnMessageReceived logs the payload's "message" text, and
 * SendNotification picks the path from Common.App.isForegroundMode. The payload text is only
 * logged, because both paths show fixed wording. In the background a tappable notification opens
 * MessageListActivity. In the foreground the dialog is raised on the UI thread of the activity
 * held in Common.App.CallServiceInstance, and its confirm button requests a server reload before
 * opening the same list.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Media;
using Android.OS;
using Android.Util;
using Cirrious.MvvmCross.Droid.Views;
using ObvaTec.Droid.UI.Adapter;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Utils;
using Android.Telephony;
using Android.Content.Res;
using Cirrious.CrossCore;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.Sound;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Utils;
using Java.Lang;

namespace ObvaTec.Droid.Services
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class CareGCMListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle data)
        {
            var message = data.GetString("message");
            Log.Debug("MyGcmListenerService", "From:    " + from);
            Log.Debug("MyGcmListenerService", "Message: " + message);

            SendNotification(message);
        }

        void SendNotification(string message)
        {
            if (!Common.App.isForegroundMode)
            {
                BackgroundMessage();
            }
            else
            {
                ForegroundMessage();
            }

        }

        void BackgroundMessage()
        {

            Context context = this.ApplicationContext;
            Intent intent = new Intent(context, typeof(MessageListActivity));
            // ClearTop together with SingleTop brings an existing MessageListActivity to the front
            // instead of stacking a new copy of it.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // OneShot lets this pending intent fire only once; with request code 0, every
            // notification is built on the same request.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot);
            string title = "You have a new message";
            var notif = new Notification.Builder(context).SetContentTitle(title).SetContentText(string.Empty).SetSmallIcon(Resource.Drawable.Icon).SetContentIntent(pendingIntent).Build();
            notif.Flags = NotificationFlags.AutoCancel;
            notif.Defaults = NotificationDefaults.Vibrate;
            notif.Flags |= NotificationFlags.ShowLights;
            notif.Sound = (RingtoneManager.GetDefaultUri(RingtoneType.Notification));
            notif.Defaults = NotificationDefaults.Vibrate;
            notif.Vibrate = new long[] { 100, 0 };
            var notificationManager = (NotificationManager)context.GetSystemService("notification");
            // A fixed id of 0 makes a newer message replace the previous notification rather than
            // add another one.
            notificationManager.Notify(0, notif);
        }

        void ForegroundMessage()
        {
            // The alert needs an activity's UI thread. When the registered instance is not an
            // MvxActivity, or is null, no dialog is shown and the case is only reported to the
            // insights service.
            if (Common.App.CallServiceInstance is MvxActivity)
            {
                (Common.App.CallServiceInstance as MvxActivity).RunOnUiThread(() =>
                {
                    AlertForMessage("You_have_A_New_Message".Local(), "");
                });
            }
            else
            {
                if (Common.App.CallServiceInstance != null)
                {
                    Mvx.GetSingleton<IInsightsService>().ReportError(new System.ArgumentException(string.Format("CallServiceInstance isn't MvxActivity Type {0}", Common.App.CallServiceInstance.GetType())));
                }
                else
                {
                    Mvx.GetSingleton<IInsightsService>().ReportError(new System.ArgumentNullException("CallServiceInstance is null"));
                }
            }
        }

        public void AlertForMessage(string message, string title)
        {
            System.Action doAction = () =>
                {
                    // The flag is set before the list opens so that the list's data is marked for
                    // reloading from the server.
                    Mvx.GetSingleton<IAppSettings>().RequireReloadFromServer = true;
                    var intent = new Intent(this, typeof(MessageListActivity));
                    // NewTask is required because the activity is started from the service's own
                    // context, not from an activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    this.StartActivity(intent);
                };
            if (Mvx.GetSingleton<IAppSettings>().AudioIncomingMessage)
            {
                DroidUtils.PlaySound(EnumTypeOfSound.Message);
            }
            // Title comes before message here. Cancel passes no action, so it only dismisses the
            // dialog.
            AlertView.ShowYesNo(title, message, "Sync".Local(), "Cancel".Local(), doAction, null);
        }

    }
}
