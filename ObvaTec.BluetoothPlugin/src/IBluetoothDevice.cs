/*
 * A remote device with a name and address that creates secure or insecure RFCOMM sockets for a
 * service UUID.
 */
using System;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothDevice
    {
        IBluetoothSocket CreateRfcommSocketToServiceRecord(Guid myUuid);

        IBluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Guid myUuid);

        string Name { get; }

        string Address { get; }
    }
}
