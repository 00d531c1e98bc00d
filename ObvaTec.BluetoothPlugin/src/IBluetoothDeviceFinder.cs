/*
 * Gives access to a list of Bluetooth devices.
 */
using System.Collections.Generic;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothDeviceFinder
    {
        List<IBluetoothDevice> Devices { get; }
    }
}
