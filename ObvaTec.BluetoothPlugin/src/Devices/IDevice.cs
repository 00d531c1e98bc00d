/*
 * A startable and stoppable device that raises each reading it finds and each change in its
 * connection state.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.BluetoothPlugin.Devices
{
    public interface IDevice<TRecord>
    {
        string Name { get; }
        void Start();
        void Stop();

        event EventHandler<MvxValueEventArgs<TRecord>> ReadingFound;
        event EventHandler<MvxValueEventArgs<BluetoothServiceState>> StateChanged;
    }
}
