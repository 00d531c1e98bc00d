/*
 * Holds a full wake lock while Lock is true and releases it when Lock becomes false. The lock
 * state is read from whether a WakeLock object exists.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;

namespace ObvaTec.Droid.UI.Main
{
    public class WakeLockHelper
    {
        private PowerManager _powerManager;
        private PowerManager.WakeLock _wakeLock;

        public WakeLockHelper(Activity activity)
        {
            Mvx.Trace("WakeLockHelper created");
            _powerManager = (PowerManager)activity.GetSystemService(Context.PowerService);
        }

        public bool Lock
        {
            get { return _wakeLock != null; }
            // Assigning the current value does nothing, so Acquire runs once per lock and Release
            // is reached only when a lock exists. False releases, disposes and clears it.
            set
            {
                Mvx.Trace("WakeLockHelper.Lock_set called with {0}", value);
                if (value == Lock)
                    return;

                if (value)
                {
                    Mvx.Trace("Creating WakeLock");
                    _wakeLock = _powerManager.NewWakeLock(WakeLockFlags.Full, "WakeLockHelper");
                    _wakeLock.Acquire();
                }
                else
                {
                    Mvx.Trace("Clearing WakeLock");
                    _wakeLock.Release();
                    _wakeLock.Dispose();
                    _wakeLock = null;
                }
            }
        }
    }
}
