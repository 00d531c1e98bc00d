/*
 * Lists the adapter's bonded (paired) devices as IBluetoothDevice wrappers, so unpaired devices
 * that happen to be in range do not appear.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTec.BluetoothPlugin.Droid
{
    public class DroidBluetoothDeviceFinder : IBluetoothDeviceFinder
    {
        private readonly Android.Bluetooth.BluetoothAdapter _adapter;

        public DroidBluetoothDeviceFinder(Android.Bluetooth.BluetoothAdapter adapter)
        {
            _adapter = adapter;
        }

        public List<IBluetoothDevice> Devices
        {
            get
            {
                // Every read of Devices builds a new list of new wrappers from the adapter's
                // current bonded set.
                return _adapter.BondedDevices.Select(d => (IBluetoothDevice) new DroidBluetoothDevice(d)).ToList();
            }
        }
    }
}
