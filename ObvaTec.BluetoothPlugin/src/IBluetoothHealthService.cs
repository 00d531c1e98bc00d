/*
 * A stoppable health-service link that raises readings as they arrive and signals when Connected
 * changes.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothHealthService
    {
        void Stop();

        event EventHandler<MvxValueEventArgs<BluetoothHealthReading>> ReadingAvailable;

        bool Connected { get; }

        event EventHandler ConnectionChanged;
    }
}
