/*
 * Fetches a GCM registration token in the background, registers it with the app server for the
 * current user and subscribes it to the global topic. IntentService runs OnHandleIntent on a
 * worker thread, which the blocking GetToken call needs. Any failure in the sequence is logged and
 * dropped, so nothing here retries.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Cirrious.CrossCore;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using Android.Gms.Gcm.Iid;
using Android.Gms.Gcm;

namespace ObvaTec.Droid.Services
{
    [Service(Exported = false)]
    public class CareRegistrationIntentService : IntentService
    {
        static object locker = new object();

        public CareRegistrationIntentService()
            : base("CareRegistrationIntentService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                Log.Info("RegistrationIntentService", "Calling InstanceID.GetToken");
                // The static lock stops two concurrent registrations from interleaving their
                // fetch, upload and subscribe steps.
                lock (locker)
                {
                    var token = InstanceID.GetInstance(this).GetToken("YOUR_GCM_SENDER_ID", "GCM", null);
                    Log.Info("RegistrationIntentService", "GCM Registration Token received");
                    SendRegistrationToAppServer(token);
                    Subscribe(token);
                }
            }
            catch (Exception ex)
            {
                Log.Error("RegistrationIntentService", "Failed to get a registration token: " + ex);
            }
        }

        void SendRegistrationToAppServer(string token)
        {
            // The success and error callbacks only write traces, so the outcome never reaches
            // OnHandleIntent.
            Mvx.Resolve<IPushService>().RegisterToServer(Mvx.Resolve<IAppSettings>().UserId, token, (string Result) =>
            {
                Mvx.Trace("Push service register correclty");
            }, (string error) =>
            {
                Mvx.Trace("Error register push service {0}", error);
            });
        }


        void Subscribe(string token)
        {
            GcmPubSub pubSub = GcmPubSub.GetInstance(this);
            // Subscribes this token to "/topics/global" so that messages sent to that topic reach
            // the device.
            pubSub.Subscribe(token, "/topics/global", null);
        }
    }
}
