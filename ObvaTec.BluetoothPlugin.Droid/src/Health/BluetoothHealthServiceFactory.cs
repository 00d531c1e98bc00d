/*
 * CheckEnabled is true only when a default adapter exists and is on; when it is off it asks for
 * system Bluetooth through IRequestBluetoothService and still returns false for this call. Create
 * builds a service on the default adapter, which may be null.
 */
using Android.Bluetooth;
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Droid.Health
{
    public class BluetoothHealthServiceFactory : IBluetoothHealthServiceFactory
    {
        #region IBluetoothHealthServiceFactory Members

        public bool CheckEnabled()
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                // Device does not support Bluetooth
                return false;
            }
            if (adapter.IsEnabled)
            {
                return true;
            }
            Mvx.GetSingleton<IRequestBluetoothService>().RequestSystemBluetooth();
            return false;
        }

        public IBluetoothHealthService Create(HealthService service)
        {
            return new BluetoothHealthService(BluetoothAdapter.DefaultAdapter, service);
        }

        #endregion
    }
}
