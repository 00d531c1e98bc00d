/*
 * Starts Android's request-enable-Bluetooth action from the current top activity to show the
 * system prompt. Because _asked is never reset, the prompt appears at most once per instance.
 */
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class RequestBluetoothServiceDroid : IRequestBluetoothService
    {
        private bool _asked;
        #region IRequestBluetoothService Members

        public void RequestSystemBluetooth()
        {
            if (!_asked)
            {
                var intent = new Intent("android.bluetooth.adapter.action.REQUEST_ENABLE");
                Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivity(intent);
                _asked = true;
            }
        }

        #endregion
    }
}
