/*
 * A Bluetooth link that connects to a device and writes bytes. It raises received byte chunks
 * through MessagePartReceived and reports CurrentState changes through CurrentStateChanged.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothService
    {
        // State var
        BluetoothServiceState CurrentState { get; }

        event EventHandler<MvxValueEventArgs<BluetoothServiceState>> CurrentStateChanged;

        event EventHandler<MvxValueEventArgs<byte[]>> MessagePartReceived;

        void Stop();

        void Write(byte[] bytes);

        void Connect(IBluetoothDevice device);
    }
}
