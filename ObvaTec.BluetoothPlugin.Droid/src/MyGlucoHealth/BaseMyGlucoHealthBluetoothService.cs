/*
 * Talks to a MyGlucoHealth meter over an RFCOMM serial link on a background fiber and reports what
 * happens through CurrentState and MessagePartReceived. Connect stops any earlier fiber under the
 * lock, starts a new ConnectionFiber on a thread from CreateThread, and sets the state to
 * Connecting. The fiber creates and connects an insecure socket, reports Connected or
 * ConnectionFailed, asks the meter for its record count, and then requests records, raising each
 * 13-byte reply as a message part. Every request goes through DialogWithMeter, which writes the
 * request, waits for input, reads a reply of fixed length, and retries when the echoed command
 * byte differs.
 */
using System;
using System.IO;
using System.Threading;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Exceptions;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;

namespace ObvaTec.BluetoothPlugin.Droid.MyGlucoHealth
{
    public abstract class BaseMyGlucoHealthBluetoothService : IBluetoothService
    {
        /// <summary>
        /// Owns the socket and both streams for one connection. Run executes on the thread from
        /// CreateThread, while Cancel can arrive either from that thread or through Stop or Connect
        /// on another thread.
        /// </summary>
        protected class ConnectionFiber : BaseFiber
        {
            /// <summary>
            /// Every frame starts with STX, followed by a byte and its bitwise complement, the
            /// command byte, any payload, and finally two check bytes.
            /// </summary>
            private static byte STX = 0x80;
            private static byte CMD_NUM_RECORDS = 0x00;
            private static byte CMD_RECORD = 0x01;

            /// <summary>
            /// A write is repeated up to 5 times, and after each write input is polled up to 50
            /// times at 50 ms. One WriteToMeter call can therefore wait about 5 × 50 × 50 ms = 12.5
            /// s before it fails, and a read waits up to 50 × 50 ms = 2.5 s for each byte.
            /// </summary>
            private static int WRITE_RETRIES = 5;
            private static int WRITE_AVAILABLE_RETRIES = 50;
            private static int WRITE_TIMEOUT = 50;
            private static int READ_AVAILABLE_RETRIES = 50;
            private static int READ_TIMEOUT = 50;
            /// <summary>
            /// DialogWithMeter repeats the whole write-and-read exchange up to 3 times when the
            /// reply is missing or echoes the wrong command.
            /// </summary>
            private static int DIALOG_RETRIES_IN_CASE_OF_WRONG_RESPONCE = 3;
            public static int DIALOG_PROGRESS = 2;

            /// <summary>
            /// Set from byte 4 of the count reply and then incremented for each record received.
            /// Its only effect on control flow is the zero check made after a Result of 0.
            /// </summary>
            private int recordsCount;
            private readonly IBluetoothDevice _device;
            private readonly BaseMyGlucoHealthBluetoothService _service;
            private IBluetoothSocket _socket;
            private Stream _readStream;
            private Stream _writeStream;

            public ConnectionFiber(IBluetoothDevice device, BaseMyGlucoHealthBluetoothService service)
                : base("MyGlucoHealthConnectionFiber")
            {
                _device = device;
                _service = service;
            }

            /// <summary>
            /// ConnectSocket assigns the streams only once Connect succeeds, so the read loop must
            /// not start before it returns true. A failure at either step reports ConnectionFailed
            /// and ends the fiber.
            /// </summary>
            public override void Run()
            {
                if (!CreateSocket())
                {
                    // Cannot connect. Close down
                    _service.OnConnectionFailed();
                    return;
                }

                if (!ConnectSocket())
                {
                    // Cannot connect. Close down
                    _service.OnConnectionFailed();
                    return;
                }

                _service.OnConnected();

                RunReadLoop();
            }

            private bool CreateSocket()
            {
                Mvx.Trace("Beginning CreateSocket");
                try
                {
                    // SerialPortGuid is the standard Serial Port Profile UUID. The insecure
                    // variant connects without requiring an authenticated link.
                    _socket = _device.CreateInsecureRfcommSocketToServiceRecord(SerialPortGuid);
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
                    _socket.Connect();
                }
                catch (Exception exception)
                {
                    Mvx.Trace("unable to connect {0}", exception.ToLongString());
                    // The socket is closed on a failed connect so that nothing stays open. A
                    // failure to close is only logged, and the caller still receives false.
                    try
                    {
                        _socket.Close();
                    }
                    catch (Exception exception2)
                    {
                        Mvx.Trace("unable to close() socket during connection failure - {0}",
                                  exception2.ToLongString());
                    }
                    return false;
                }

                _readStream = _socket.InputStream;
                _writeStream = _socket.OutputStream;

                return true;
            }

            private void RunReadLoop()
            {
                MyGlucoHealthResponseParser.Record r;
                MyGlucoHealthResponseParser.Record lastr = null;

                byte[] sndRecordsCount = new byte[6];
                byte[] resRecordsCount = new byte[7];

                // Builds the 6-byte count request: STX, 0x01 and its complement 0xFE, command
                // 0x00, then one check over the even positions and one over the odd positions.
                // Worked example: byte 4 = ~(0x80 ^ 0xFE) = ~0x7E = 0x81, and byte 5 = ~(0x01 ^
                // 0x00) = 0xFE.
                sndRecordsCount[0] = STX;
                sndRecordsCount[1] = 0x01;
                sndRecordsCount[2] = (byte) ~sndRecordsCount[1];
                sndRecordsCount[3] = CMD_NUM_RECORDS;
                sndRecordsCount[4] = (byte) ~(sndRecordsCount[0] ^ sndRecordsCount[2]);
                sndRecordsCount[5] = (byte) ~(sndRecordsCount[1] ^ sndRecordsCount[3]);

                try
                {
                    // A failed exchange cancels the streams and socket and reports ConnectionLost.
                    resRecordsCount = DialogWithMeter(sndRecordsCount, 7);
                }
                catch (Exception exception)
                {
                    Mvx.Trace("Error: {0}", exception.ToLongString());
                    Cancel();
                    _service.OnConnectionLost();
                    return;
                }

                // The count is read from a single byte, so it ranges from 0 to 255.
                recordsCount = resRecordsCount[4];
                // The index sent stays 0 on every pass. The loop therefore ends when the meter
                // returns a Result of 0, when a record equals the previous one, or when an
                // exchange fails.
                int mostRecentRecord = 0;
                Mvx.Trace("NUM_REC = " + recordsCount + "mostRecentRecord = " + mostRecentRecord);
                byte[] sndRecord = new byte[7];
                var resRecord = new byte[13];
                while (true)
                {
                    // Builds the 7-byte record request: STX, 0x02 and 0xFD, command 0x01, the
                    // index, then checks over positions 0, 2, 4 and 1, 3. With index 0, byte 5 =
                    // ~(0x80 ^ 0xFD ^ 0x00) = ~0x7D = 0x82, and byte 6 = ~(0x02 ^ 0x01) = ~0x03 =
                    // 0xFC.
                    sndRecord[0] = STX;
                    sndRecord[1] = 0x02;
                    sndRecord[2] = (byte) ~sndRecord[1];
                    sndRecord[3] = CMD_RECORD;
                    sndRecord[4] = (byte) mostRecentRecord;
                    sndRecord[5] = (byte) ~(sndRecord[0] ^ sndRecord[2] ^ sndRecord[4]);
                    sndRecord[6] = (byte) ~(sndRecord[1] ^ sndRecord[3]);

                    try
                    {
                        resRecord = DialogWithMeter(sndRecord, 13);
                    }
                    catch (Exception exception)
                    {
                        Mvx.Trace("Error: {0}", exception.ToLongString());
                        Cancel();
                        _service.OnConnectionLost();
                        return;
                    }

                    r = new MyGlucoHealthResponseParser.Record(resRecord, 5);

                    // A Result of 0 ends the loop and cancels the connection without raising any
                    // state event. When recordsCount is still 0, an error is logged as well.
                    if (r.Result == 0)
                    {
                        if (recordsCount == 0)
                        {
                            Mvx.Trace("Error, meter records not found!");
                            Cancel();
                            return;
                        }
                        Cancel();
                        break;
                    }
                    else
                    {
                        Mvx.Trace("record: {0}", r.ToString());
                        // A record equal to the previous one is still raised. The whole service is
                        // then stopped, which cancels this fiber through EnsureStopped and sets
                        // the state to None.
                        if (r.Equals(lastr))
                        {
                            lastr = r;
                            _service.OnDataReceived(resRecord);
						    _service.Stop();
                            return;
                        }
                        lastr = r;
                        _service.OnDataReceived(resRecord);
                        recordsCount++;
                        r.ConvertToLastSync();
                        // Pauses 100 ms between record requests.
                        Thread.Sleep(100);
                    }
                }
            }

            /// <summary>
            /// Drains any pending input first so the following read sees only the reply to this
            /// write. It then writes and polls for the first reply byte, rewriting up to
            /// WRITE_RETRIES times. It returns false when either stream is null, as after Cancel,
            /// or when any exception occurs.
            /// </summary>
            private bool WriteToMeter(byte[] send)
            {
                try
                {
                    if (_writeStream != null && _readStream != null)
                    {
                        int skipped = 0;
                        while (_readStream.CanRead && _readStream.IsDataAvailable())
                        {
                            skipped = _readStream.ReadByte();
                        }

                        Mvx.Trace("There are " + skipped + " bytes in input stream, skip it");

                        for (int i = 0; i < WRITE_RETRIES; i++)
                        {
                            _writeStream.Write(send, 0, send.Length);
                            Mvx.Trace("Wrote " + send.Length + " bytes");

                            for (int j = 0; j < WRITE_AVAILABLE_RETRIES; j++)
                            {
                                if (_readStream.CanRead && _readStream.IsDataAvailable())
                                {
                                    return true;
                                }

                                Thread.Sleep(WRITE_TIMEOUT);
                            }

                            Mvx.Trace("No answer, repeat...");
                        }
                        return false;
                    }
                    Mvx.Trace("Can not write to meter");
                }
                catch (Exception exception)
                {
                    Mvx.Trace("Error while write to meter: " + exception.ToLongString());
                }

                return false;
            }

            /// <summary>
            /// Reads exactly paramInt bytes one at a time, polling before each byte. Returns null
            /// if data stops arriving partway through, and throws IOException when ReadByte reports
            /// end of stream with -1. A 13-byte reply whose bytes each arrive at the limit can take
            /// 13 × 2.5 s.
            /// </summary>
            private byte[] ReadFromMeter(int paramInt)
            {
                byte[] request = new byte[paramInt];

                Mvx.Trace("Need to read " + paramInt + " bytes");
                int i = 0;
                while (i < paramInt)
                {
                    for (int j = 0; j < READ_AVAILABLE_RETRIES; j++)
                    {
                        if (_readStream.CanRead && _readStream.IsDataAvailable())
                        {
                            break;
                        }
                        Thread.Sleep(READ_TIMEOUT);
                    }

                    if (!(_readStream.CanRead && _readStream.IsDataAvailable()))
                    {
                        return null;
                    }

                    int k = _readStream.ReadByte();
                    if (k == -1)
                    {
                        throw new IOException();
                    }

                    request[i] = (byte) k;
                    i++;
                }

                Mvx.Trace("Read " + i + " bytes");
                return request;
            }

            /// <summary>
            /// Byte 3 of the reply must echo the command byte sent at position 3, which requires
            /// noOfBytes of at least 4 (the callers pass 7 and 13). A mismatch or a null read is
            /// retried after 100 ms, but a write failure throws at once. After 3 failed attempts it
            /// throws IOException, which RunReadLoop turns into ConnectionLost.
            /// </summary>
            private byte[] DialogWithMeter(byte[] send, int noOfBytes)
            {
                for (int i = 0; i < DIALOG_RETRIES_IN_CASE_OF_WRONG_RESPONCE; ++i)
                {
                    if (!WriteToMeter(send))
                    {
                        throw new IOException("Unable to write into device");
                    }

                    byte[] b = ReadFromMeter(noOfBytes);

                    if (b != null)
                    {
                        if (b[3] == send[3])
                        {
                            return b;
                        }
                        Mvx.Trace("Wrong: req:" + send[3] + " res:" + b[3]);
                        for (int j = 0; j < noOfBytes; ++j)
                        {
                            Mvx.Trace(" " + b[j]);
                        }

                        Thread.Sleep(100);
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }

                throw new IOException("Wrong response from device");
            }

            /// <summary>
            /// Raw write used by the service's Write. It skips the drain and reply polling of
            /// WriteToMeter, returns false when there is no write stream, and logs exceptions
            /// instead of throwing them.
            /// </summary>
            public bool Write(byte[] buffer)
            {
                try
                {
                    if (_writeStream != null)
                    {
                        _writeStream.Write(buffer, 0, buffer.Length);
                        return true;
                    }
                    return false;
                }
                catch (Exception exception)
                {
                    Mvx.Trace("Exception during write {0}", exception.ToLongString());
                    return false;
                }
            }

            /// <summary>
            /// Releases the read stream, the write stream and the socket, each in its own try so
            /// one failure does not leave the others open. Each field is nulled, so a second Cancel
            /// does nothing and later writes see null streams.
            /// </summary>
            public override void Cancel()
            {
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

        private static readonly Guid SerialPortGuid = new Guid("00001101-0000-1000-8000-00805F9B34FB");

        private BluetoothServiceState _currentState;
        private IBluetoothThread _connectedThread;
        private ConnectionFiber _connectionFiber;
        private readonly object _syncLock = new object();

        /// <summary>
        /// Subclasses supply the thread that runs each ConnectionFiber, and Connect starts it
        /// immediately.
        /// </summary>
        protected abstract IBluetoothThread CreateThread(IFiber fiber);

        protected BaseMyGlucoHealthBluetoothService()
        {
            _currentState = BluetoothServiceState.None;
        }

        protected object SyncLock
        {
            get
            {
                return _syncLock;
            }
        }

        #region IBluetoothService Members

        public event EventHandler<MvxValueEventArgs<BluetoothServiceState>> CurrentStateChanged;

        public BluetoothServiceState CurrentState
        {
            get
            {
                return _currentState;
            }
            // Every assignment calls Raise, even when the value is unchanged. Connected,
            // ConnectionFailed and ConnectionLost are set from the fiber's thread rather than the
            // caller's.
            protected set
            {
                _currentState = value;
                CurrentStateChanged.Raise(this, value);
            }
        }

        public event EventHandler<MvxValueEventArgs<byte[]>> MessagePartReceived;

        /// <summary>
        /// The fiber also calls Stop after a repeated record. SyncLock is a Monitor lock, so taking
        /// it on that thread while EnsureStopped takes it again does not block.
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
        /// Does nothing until Connect has created a fiber. After that it always targets the latest
        /// fiber, even once stopped, where a null stream makes the write return false.
        /// </summary>
        public void Write(byte[] bytes)
        {
            if (_connectionFiber == null)
                return;

            _connectionFiber.Write(bytes);
        }

        /// <summary>
        /// Connect to a given device
        /// </summary>
        public void Connect(IBluetoothDevice device)
        {
            // Any running fiber is canceled first. A new fiber and thread are then created and
            // started, and only after that is the state set to Connecting.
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
        #endregion

        /// <summary>
        /// Takes SyncLock again, which is reentrant when called from Stop or Connect. The fiber is
        /// canceled but the thread is not joined, and the reference is dropped so that only one
        /// thread is tracked at a time.
        /// </summary>
        private void EnsureStopped()
        {
            lock (SyncLock)
            {
                // Cancel any thread attempting to make a connection
                if (_connectedThread != null)
                {
                    _connectedThread.Cancel();
                    _connectedThread.Dispose();
                    _connectedThread = null;
                }
            }
        }

        /// <summary>
        /// Runs on the fiber's thread, passing the full 13-byte reply buffer for each record.
        /// </summary>
        private void OnDataReceived(byte[] messagePart)
        {
            MessagePartReceived.Raise(this, messagePart);
        }

        private void OnConnected()
        {
            CurrentState = BluetoothServiceState.Connected;
        }

        /// <summary>
        /// These handlers are private but reachable from the nested ConnectionFiber, which is their
        /// only caller.
        /// </summary>
        private void OnConnectionFailed()
        {
            CurrentState = BluetoothServiceState.ConnectionFailed;
        }

        private void OnConnectionLost()
        {
            CurrentState = BluetoothServiceState.ConnectionLost;
        }
    }
}
