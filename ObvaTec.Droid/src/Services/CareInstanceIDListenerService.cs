/*
 * When the instance ID token is refreshed, starts CareRegistrationIntentService so that a new GCM
 * token is fetched, sent to the app server and subscribed to the global topic.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.OS;
using Android.Util;

namespace ObvaTec.Droid.Services
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    public class CareInstanceIDListenerService : InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            var intent = new Intent(this, typeof(CareRegistrationIntentService));
            StartService(intent);
        }
    }
}
