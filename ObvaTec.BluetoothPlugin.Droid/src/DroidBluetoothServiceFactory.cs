/*
 * Creates either the general Bluetooth service or the MyGlucoHealth meter service from the default
 * adapter. Both return null when the device has no adapter, so callers must check the result.
 */
using Android.Bluetooth;
using ObvaTec.BluetoothPlugin.Droid.MyGlucoHealth;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothServiceFactory : IBluetoothServiceFactory
    {
        #region IBluetoothServiceFactory Members

        public IBluetoothService Create()
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                // Device does not support Bluetooth
                return null;
            }
            return new DroidBluetoothService(adapter);
        }

        public IBluetoothService CreateMyGlucoHealth()
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                // Device does not support Bluetooth
                return null;
            }
            // Constructing this service also cancels any discovery running on the adapter.
            return new MyGlucoHealthBluetoothService(adapter);
        }

        #endregion
    }
}
