/*
 * Manages one Bluetooth RFCOMM connection at a time. Connect stops any earlier connection, builds
 * a ConnectionFiber for the device, starts it on a thread from CreateThread, and then reports
 * Connecting. The fiber creates and connects the socket, reports Connected, Failed or Lost through
 * CurrentState, and raises MessagePartReceived for each chunk it reads. Connect, Stop and the
 * fiber's state reports all take SyncLock, so state changes are serialized and a cancelled fiber
 * reports nothing more. Write passes bytes to the current fiber's output stream.
 */
using System;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Exceptions;

namespace ObvaTec.BluetoothPlugin
{
    public abstract class BaseBluetoothService : IBluetoothService
    {
        /// <summary>
        /// Every connection passes this UUID to CreateRfcommSocketToServiceRecord, so every device
        /// is asked for the same service record.
        /// </summary>
        private static readonly Guid SerialPortGuid = new Guid("00001101-0000-1000-8000-00805F9B34FB");
        private readonly object _syncLock = new object();

        private BluetoothServiceState _currentState;
        private IBluetoothThread _connectedThread;
        private ConnectionFiber _connectionFiber;

        /// <summary>
        /// Subclasses supply the platform thread that hosts the fiber. Connect calls Start on it
        /// right away, and EnsureStopped later calls Cancel and Dispose on it.
        /// </summary>
        protected abstract IBluetoothThread CreateThread(IFiber fiber);

        /// <summary>
        /// Exposed so the nested ConnectionFiber takes the same lock as Connect and Stop.
        /// </summary>
        protected object SyncLock
        {
            get { return _syncLock; }
        }

        protected BaseBluetoothService()
        {
            _currentState = BluetoothServiceState.None;
        }

        public BluetoothServiceState CurrentState
        {
            get
            {
                return _currentState;
            }
            // Every assignment raises CurrentStateChanged, even when the value is unchanged. All
            // assignments in this file happen under SyncLock, so handlers run while the lock is
            // held.
            protected set
            {
                _currentState = value;
                CurrentStateChanged.Raise(this, value);
            }
        }
        public event EventHandler<MvxValueEventArgs<BluetoothServiceState>> CurrentStateChanged;

        public event EventHandler<MvxValueEventArgs<byte[]>> MessagePartReceived;

        /// <summary>
        /// When nothing is running, EnsureStopped does nothing and only the None state is raised.
        /// </summary>
        public void Stop()
        {
            lock (SyncLock)
            {
                Mvx.Trace("stopping bluetooth service");
                EnsureStopped();
                CurrentState = BluetoothServiceState.None;
            }
        }

        /// <summary>
        /// Does nothing before the first Connect. Otherwise the fiber's Write returns false while
        /// the socket is still connecting or after a write error, and that result is discarded
        /// here, so those bytes are dropped without notice.
        /// </summary>
        public void Write(byte[] bytes)
        {
            if (_connectionFiber == null)
                return;

            _connectionFiber.Write(bytes);
        }

        /// <summary>
        /// The lock is held until Connecting is raised. The new fiber's reports need the same lock,
        /// so even a quick Connected or Failed is raised after Connecting.
        /// </summary>
        public void Connect(IBluetoothDevice device)
        {
            lock (SyncLock)
            {
                Mvx.Trace("bluetooth service connecting to {0}", device.Name);

                EnsureStopped();

                _connectionFiber = new ConnectionFiber(device, this);
                _connectedThread = CreateThread(_connectionFiber);
                _connectedThread.Start();

                CurrentState = BluetoothServiceState.Connecting;
            }
        }

        private void EnsureStopped()
        {
            // Monitor locks are re-entrant, so calls from Stop and Connect, which already hold
            // SyncLock, do not block here.
            lock (SyncLock)
            {
                if (_connectedThread != null)
                {
                    _connectedThread.Cancel();
                    _connectedThread.Dispose();
                    // Cleared so that a later Stop or Connect skips the teardown.
                    _connectedThread = null;
                }
            }
        }

        /// <summary>
        /// Called from the read loop without SyncLock and without the cancelled check, so handlers
        /// run on the reading thread.
        /// </summary>
        private void OnDataReceived(byte[] messagePart)
        {
            MessagePartReceived.Raise(this, messagePart);
        }

        private void OnConnected()
        {
            CurrentState = BluetoothServiceState.Connected;
        }

        private void OnConnectionFailed()
        {
            CurrentState = BluetoothServiceState.Failed;
        }

        private void OnConnectionLost()
        {
            CurrentState = BluetoothServiceState.Lost;
        }

        /// <summary>
        /// Does the blocking work of one connection: create the socket, connect it, and read until
        /// the stream ends or throws. Results reach the service only through Report, OnDataReceived
        /// and Write.
        /// </summary>
        protected class ConnectionFiber : BaseFiber
        {
            private readonly IBluetoothDevice _device;
            private readonly BaseBluetoothService _service;

            private IBluetoothSocket _socket;
            private Stream _readStream;
            private Stream _writeStream;
            /// <summary>
            /// Set by Cancel from another thread. It is volatile so Report sees the new value.
            /// </summary>
            private volatile bool _cancelled;

            public ConnectionFiber(IBluetoothDevice device, BaseBluetoothService service) : base("ConnectionFiber")
            {
                _device = device;
                _service = service;
            }

            /// <summary>
            /// Any failure before the read loop reports Failed. Leaving the loop for any reason
            /// reports Lost, including when Cancel closed the streams, but Report drops that report
            /// once _cancelled is set.
            /// </summary>
            public override void Run()
            {
                if (!CreateSocket())
                {
                    Report(_service.OnConnectionFailed);
                    return;
                }

                if (!ConnectSocket())
                {
                    Report(_service.OnConnectionFailed);
                    return;
                }

                Report(_service.OnConnected);

                RunReadLoop();

                Report(_service.OnConnectionLost);
            }

            /// <summary>
            /// Checks _cancelled and runs the callback inside the service lock, so a state change
            /// cannot interleave with Connect or Stop and is dropped once this fiber is cancelled.
            /// </summary>
            private void Report(Action report)
            {
                lock (_service.SyncLock)
                {
                    if (!_cancelled)
                        report();
                }
            }

            private bool CreateSocket()
            {
                Mvx.Trace("Beginning CreateSocket");
                try
                {
                    // Any exception from socket creation is logged and turned into false, so Run
                    // never throws from this step.
                    _socket = _device.CreateRfcommSocketToServiceRecord(SerialPortGuid);
                    return true;
                }
                catch (Exception exception)
                {
                    Mvx.Trace("create() failed {0}", exception.ToLongString());
                    return false;
                }
            }

            private bool ConnectSocket()
            {
                Mvx.Trace("Beginning ConnectSocket");

                try
                {
                    // This is a blocking call and will only return on a
                    // successful connection or an exception
                    _socket.Connect();
                }
                catch (Exception exception)
                {
                    Mvx.Trace("unable to connect {0}", exception.ToLongString());
                    // A failure to close is only logged, so the connect failure still returns
                    // false.
                    try
                    {
                        _socket.Close();
                    }
                    catch (Exception closeException)
                    {
                        Mvx.Trace("unable to close() socket during connection failure - {0}",
                                  closeException.ToLongString());
                    }

                    return false;
                }

                // The streams are stored only after a successful connect. Until then Write sees a
                // null _writeStream and returns false.
                _readStream = _socket.InputStream;
                _writeStream = _socket.OutputStream;

                return true;
            }

            private void RunReadLoop()
            {
                // One buffer is reused for every read. Each read is copied into a new array of
                // exactly the bytes read, so handlers may keep it while the next read overwrites
                // the buffer. Example: a read of 4 bytes raises a 4-byte array.
                var buffer = new byte[1024];

                while (true)
                {
                    try
                    {
                        // If Cancel has already nulled _readStream, this call throws, the
                        // exception is caught, and the loop ends.
                        int bytes = _readStream.Read(buffer, 0, buffer.Length);
                        // A count of zero or less is treated as end of stream.
                        if (bytes <= 0) break;
                        Mvx.Trace("received {0} bytes", bytes);

                        var messagePart2 = new byte[bytes];
                        Array.Copy(buffer, messagePart2, bytes);
                        _service.OnDataReceived(messagePart2);
                    }
                    catch (Exception exception)
                    {
                        Mvx.Trace("Disconnected with exception {0}", exception.ToLongString());
                        break;
                    }
                }
            }

            /// <summary>
            /// Runs on the caller's thread, not the fiber's. Returns false when there is no stream
            /// or the write throws.
            /// </summary>
            public bool Write(byte[] buffer)
            {
                try
                {
                    if (_writeStream == null)
                        return false;

                    _writeStream.Write(buffer, 0, buffer.Length);
                    return true;
                }
                catch (Exception exception)
                {
                    Mvx.Trace("Exception during write {0}", exception.ToLongString());
                    return false;
                }
            }

            /// <summary>
            /// Sets _cancelled first so that any later report is dropped. Then it disposes the read
            /// stream, the write stream and the socket, each in its own try so one failure does not
            /// skip the rest; this can end a Read blocked in RunReadLoop. The fields are nulled, so
            /// a second Cancel does nothing further.
            /// </summary>
            public override void Cancel()
            {
                _cancelled = true;
                if (_readStream != null)
                {
                    try
                    {
                        _readStream.Dispose();
                    }
                    catch (Exception exception)
                    {
                        Mvx.Trace("Exception during _readStream.Close() {0}", exception.ToLongString());
                    }

                    _readStream = null;
                }

                if (_writeStream != null)
                {
                    try
                    {
                        _writeStream.Dispose();
                    }
                    catch (Exception exception)
                    {
                        Mvx.Trace("Exception during _writeStream.Close() {0}", exception.ToLongString());
                    }
                    _writeStream = null;
                }

                if (_socket != null)
                {
                    try
                    {
                        _socket.Close();
                    }
                    catch (Exception exception)
                    {
                        Mvx.Trace("Exception during _socket.Close() {0}", exception.ToLongString());
                    }

                    _socket = null;
                }
            }
        }
    }
}
