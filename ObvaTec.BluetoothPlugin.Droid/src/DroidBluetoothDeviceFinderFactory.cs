/*
 * Checks whether Bluetooth is present and switched on, prompting the system to enable it when it
 * is not. Builds device finders from the default adapter and returns null when the device has no
 * Bluetooth.
 */
using Android.Bluetooth;
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothDeviceFinderFactory : IBluetoothDeviceFinderFactory
    {
        int _retries;

        #region IBluetoothDeviceFinderFactory Members

        public bool CheckEnabled()
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if ((adapter != null) && (adapter.IsEnabled))
            {
                return true;
            }
            // _retries alternates between 0 and 1 across failing calls. The first failure asks for
            // Bluetooth and sets it to 1, and the next failure resets it to 0, so a request goes
            // out on every other failing check.
            if (_retries == 0)
            {
                _retries++;
                Mvx.GetSingleton<IRequestBluetoothService>().RequestSystemBluetooth();
                return false;
            }
            _retries = 0;
            return false;
        }

        public IBluetoothDeviceFinder CreateFinder()
        {
            if (BluetoothAdapter.DefaultAdapter == null)
            {
                // Device does not support Bluetooth
                return null;
            }

            return new DroidBluetoothDeviceFinder(BluetoothAdapter.DefaultAdapter);
        }

        #endregion
    }
}
