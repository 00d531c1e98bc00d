/*
 * A disposable worker that can be started and cancelled.
 */
using System;

namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothThread : IDisposable
    {
        void Cancel();

        void Start();
    }
}
