/*
 * Registers a Health Device Profile sink for the chosen service once the Android profile proxy
 * arrives, then asks every bonded device for a channel after registration succeeds. Each connected
 * channel gets its own background thread that reads length-prefixed APDUs and accepts only an
 * association naming the service's standard configuration. It then turns fixed scan reports into
 * readings until the device releases, sends another type or the stream fails. Stop and
 * OnServiceDisconnected clear the shared proxy and configuration fields, which channel threads
 * read when they finish, and Connected raises ConnectionChanged only when it changes.
 */
using System;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Exceptions;

namespace ObvaTec.BluetoothPlugin.Droid.Health
{
    /// <summary>
    /// A Health Device Profile sink for one kind of device. Connected tells that the sink is registered with Bluetooth.
    /// Each paired device that connects speaks IEEE 11073-20601: the sink accepts the association of a blood-pressure
    /// monitor or weight scale in its standard configuration, confirms its measurement reports and hands the values on.
    /// </summary>
    public class BluetoothHealthService : BluetoothHealthCallback, IBluetoothHealthService, IBluetoothProfileServiceListener
    {
        /// <summary>
        /// The first header word of each APDU is compared to these: Aarq must come first, Prst
        /// carries the data reports, and Rlrq gets ReleaseResponse and ends the channel.
        /// </summary>
        private const int Aarq = 0xE200, Prst = 0xE700, Rlrq = 0xE400;
        /// <summary>
        /// OnDataApdu compares the choice word at body offset 4 and the event type at offset 14
        /// with these; both report kinds are parsed, only ConfirmedEventReport is answered.
        /// </summary>
        private const int ConfirmedEventReport = 0x0101, UnconfirmedEventReport = 0x0100, ScanReportFixed = 0x0D1D;
        /// <summary>
        /// The association must name one of these ids; StandardConfig picks one by _service.
        /// </summary>
        private const int BloodPressureConfig = 700, WeightScaleConfig = 1500;

        /// <summary>
        /// Written unchanged to each device whose association passes the check in RunChannel.
        /// </summary>
        private static readonly byte[] AssociationAccepted =
        {
            0xE3, 0x00, 0x00, 0x2C, 0x00, 0x00, 0x50, 0x79, 0x00, 0x26, 0x80, 0x00, 0x00, 0x00, 0x80, 0x00,
            0x80, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x80, 0x00, 0x00, 0x00, 0x00, 0x08,
            0x4F, 0x42, 0x56, 0x41, 0x54, 0x45, 0x43, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Written in answer to Rlrq just before the channel thread ends.
        /// </summary>
        private static readonly byte[] ReleaseResponse = { 0xE5, 0x00, 0x00, 0x02, 0x00, 0x00 };

        private readonly BluetoothAdapter _adapter;
        private readonly HealthService _service;
        /// <summary>
        /// Set from Bluetooth callbacks and cleared by Stop or OnServiceDisconnected; a channel
        /// thread reads _health once, in its finally block.
        /// </summary>
        private BluetoothHealth _health;
        private BluetoothHealthAppConfiguration _config;
        private bool _connected;

        /// <summary>
        /// The proxy answer arrives later in OnServiceConnected. A null adapter is caught before
        /// GetProfileProxy is called, and then, as with a refused request, only a trace is written
        /// and Connected stays false.
        /// </summary>
        public BluetoothHealthService(BluetoothAdapter adapter, HealthService service)
        {
            _adapter = adapter;
            _service = service;
            if (_adapter == null || !_adapter.GetProfileProxy(Application.Context, this, ProfileType.Health))
            {
                Mvx.Trace("health profile not available");
            }
        }

        #region IBluetoothHealthService Members

        public event EventHandler<MvxValueEventArgs<BluetoothHealthReading>> ReadingAvailable;

        public event EventHandler ConnectionChanged;

        public bool Connected
        {
            get
            {
                return _connected;
            }
            // Raises ConnectionChanged only on a real change, so setting false twice raises it
            // once.
            private set
            {
                if (_connected == value)
                    return;
                _connected = value;
                ConnectionChanged.Raise(this);
            }
        }

        public void Stop()
        {
            // Fields are copied and cleared before the Bluetooth calls, so a channel thread
            // finishing meanwhile finds no proxy and closes its descriptor itself.
            var health = _health;
            var config = _config;
            _health = null;
            _config = null;
            if (health != null)
            {
                // Unregistering needs the proxy, so it comes before CloseProfileProxy.
                if (config != null)
                    health.UnregisterAppConfiguration(config);
                // _health is only set through a proxy the adapter handed out, so _adapter is not
                // null here.
                _adapter.CloseProfileProxy(ProfileType.Health, health);
            }
            Connected = false;
        }

        #endregion

        #region IBluetoothProfileServiceListener Members

        public void OnServiceConnected(ProfileType profile, IBluetoothProfile proxy)
        {
            // Only the health profile was requested, so the proxy is a BluetoothHealth.
            _health = (BluetoothHealth)proxy;
            // The numeric value of _service is passed as the data type, so HealthService values
            // must equal the data types the sources use; the outcome arrives in
            // OnHealthAppConfigurationStatusChange.
            _health.RegisterSinkAppConfiguration("ObvaTec " + _service, (int)_service, this);
        }

        public void OnServiceDisconnected(ProfileType profile)
        {
            // Unlike Stop, makes no Bluetooth calls; running channel threads then close their own
            // descriptors.
            _health = null;
            _config = null;
            Connected = false;
        }

        #endregion

        public override void OnHealthAppConfigurationStatusChange(BluetoothHealthAppConfiguration config, int status)
        {
            // Failure clears Connected; any other status besides success, such as an
            // unregistration result, leaves it as it is.
            if (status == BluetoothHealth.AppConfigRegistrationFailure)
            {
                Connected = false;
            }
            if (status != BluetoothHealth.AppConfigRegistrationSuccess)
                return;

            _config = config;
            Connected = true;
            // Every bonded device is asked, whatever its kind, and the return values are ignored;
            // each outcome arrives in OnHealthChannelStateChange.
            foreach (var device in _adapter.BondedDevices)
            {
                _health.ConnectChannelToSource(device, config);
            }
        }

        public override void OnHealthChannelStateChange(BluetoothHealthAppConfiguration config, BluetoothDevice device,
            ProfileState prevState, ProfileState newState, ParcelFileDescriptor fd, int channelId)
        {
            Mvx.Trace("health channel {0} to {1}: {2} -> {3}", channelId, device.Name, prevState, newState);
            // Only a connected state with a descriptor starts a reader; other transitions are only
            // traced, and the reader thread ends by itself when its reads fail.
            if (newState == ProfileState.Connected && fd != null)
            {
                // One thread per channel keeps the blocking reads off the Bluetooth callback
                // thread; as a background thread it does not keep the process alive.
                new Thread(() => RunChannel(config, device, fd, channelId)) { IsBackground = true }.Start();
            }
        }

        private void RunChannel(BluetoothHealthAppConfiguration config, BluetoothDevice device, ParcelFileDescriptor fd, int channelId)
        {
            // Both streams wrap the same descriptor.
            var input = new ParcelFileDescriptor.AutoCloseInputStream(fd);
            var output = new ParcelFileDescriptor.AutoCloseOutputStream(fd);
            try
            {
                int type;
                // The body word at 30 is taken as a field length and the configuration id is the
                // word right after that field: with a length of 8 the id is read at 40 and the
                // body must be at least 42 bytes, which the Length checks ensure.
                var apdu = ReadApdu(input, out type);
                // Another kind of device, or one that needs its configuration sent: not for this sink.
                if (type != Aarq || apdu.Length < 32 || apdu.Length < 34 + Word(apdu, 30)
                    || Word(apdu, 32 + Word(apdu, 30)) != StandardConfig())
                    return;
                output.Write(AssociationAccepted);

                // Rlrq is answered and ends the loop, any type other than Prst ends it unanswered,
                // and a Prst is parsed and, if confirmed, answered before the next read.
                while (true)
                {
                    apdu = ReadApdu(input, out type);
                    if (type == Rlrq)
                    {
                        output.Write(ReleaseResponse);
                        return;
                    }
                    if (type != Prst)
                        return;
                    OnDataApdu(apdu, output);
                }
            }
            catch (Exception exception)
            {
                // Ends only this channel: a closed stream, an APDU too short for an offset read
                // from it, or an exception from a ReadingAvailable handler all land here.
                Mvx.Trace("health channel to {0} ended {1}", device.Name, exception.ToLongString());
            }
            finally
            {
                // _health is read once because Stop or OnServiceDisconnected may clear it from
                // another thread; with no proxy, or when DisconnectChannel returns false, the
                // descriptor is closed here instead.
                var health = _health;
                if (health == null || !health.DisconnectChannel(device, config, channelId))
                    fd.Close();
            }
        }

        private int StandardConfig()
        {
            // Any service other than BloodPressure gets the weight-scale configuration.
            return _service == HealthService.BloodPressure ? BloodPressureConfig : WeightScaleConfig;
        }

        private void OnDataApdu(byte[] apdu, ParcelFileDescriptor.AutoCloseOutputStream output)
        {
            // Offsets count from the body start: invoke id at 2, choice at 4, event type at 14,
            // entry count at 22, first entry at 26.
            int invokeId = Word(apdu, 2);
            int choice = Word(apdu, 4);
            int eventType = Word(apdu, 14);
            if (choice != ConfirmedEventReport && choice != UnconfirmedEventReport)
                return;

            // Other event types are not parsed, but a confirmed one is still answered.
            if (eventType == ScanReportFixed)
            {
                int count = Word(apdu, 22);
                // Each entry is a 2-byte handle, a 2-byte length and that many value bytes: an
                // entry at 26 with length 10 puts the next one at 40.
                for (int i = 0, at = 26; i < count; i++, at += 4 + Word(apdu, at + 2))
                {
                    OnObservation(Word(apdu, at), apdu, at + 4);
                }
            }

            // Readings are raised before the reply is written, so handlers run on the channel
            // thread ahead of it; unconfirmed reports get no reply.
            if (choice == ConfirmedEventReport)
            {
                // The reply echoes the report's invoke id and event type, high byte first.
                output.Write(new byte[]
                {
                    0xE7, 0x00, 0x00, 0x12, 0x00, 0x10, (byte)(invokeId >> 8), (byte)invokeId, 0x02, 0x01, 0x00, 0x0A,
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, (byte)(eventType >> 8), (byte)eventType, 0x00, 0x00
                });
            }
        }

        // The objects of the standard configurations: the blood-pressure monitor's handle 1 holds systolic, diastolic and
        // mean pressure, its handle 2 the pulse; the weight scale's handle 1 holds the body weight in kg.
        private void OnObservation(int handle, byte[] apdu, int at)
        {
            // at is the start of the observation value; here systolic is read 4 bytes into it and
            // diastolic 6 bytes in. Handles or services not matched below raise nothing.
            if (_service == HealthService.BloodPressure && handle == 1)
            {
                OnReading(BluetoothHealthReading.ReadingName.BP_Sys, SFloat(apdu, at + 4), 1);
                OnReading(BluetoothHealthReading.ReadingName.BP_Dia, SFloat(apdu, at + 6), 1);
            }
            else if (_service == HealthService.BloodPressure && handle == 2)
            {
                OnReading(BluetoothHealthReading.ReadingName.BP_Pulse, SFloat(apdu, at), 1);
            }
            else if (_service == HealthService.BodyWeight && handle == 1)
            {
                OnReading(BluetoothHealthReading.ReadingName.Weight, Float(apdu, at), 100);
            }
        }

        private void OnReading(BluetoothHealthReading.ReadingName name, double? value, int scale)
        {
            // Null marks one of the special float codes and raises nothing.
            if (value == null)
                return;
            // Scaled, then rounded with Math.Round's default of halves to even: a weight of 72.5
            // kg with scale 100 gives 7250, a pulse of 72 with scale 1 gives 72.
            ReadingAvailable.Raise(this, new BluetoothHealthReading(name, (int)Math.Round(value.Value * scale)));
        }

        // 16-bit float: 4-bit exponent, 12-bit mantissa; no value for NaN, NRes and the infinities.
        private static double? SFloat(byte[] b, int at)
        {
            // Example: raw 0xF07B has exponent 15, read as -1, and mantissa 123, giving 12.3; a
            // mantissa of 0xFFF reads as -1.
            int raw = Word(b, at);
            int mantissa = raw & 0x0FFF, exponent = raw >> 12;
            if (exponent == 0 && mantissa >= 0x07FE && mantissa <= 0x0802)
                return null;
            return (mantissa >= 0x0800 ? mantissa - 0x1000 : mantissa) * Math.Pow(10, exponent >= 8 ? exponent - 16 : exponent);
        }

        // 32-bit float: 8-bit exponent, 24-bit mantissa.
        private static double? Float(byte[] b, int at)
        {
            // Example: bytes FE 00 1C 52 give exponent -2 from the signed first byte and mantissa
            // 7250, so 72.5.
            int mantissa = (b[at + 1] << 16) | Word(b, at + 2);
            if (mantissa >= 0x7FFFFE && mantissa <= 0x800002)
                return null;
            return (mantissa >= 0x800000 ? mantissa - 0x1000000 : mantissa) * Math.Pow(10, (sbyte)b[at]);
        }

        private static int Word(byte[] b, int at)
        {
            // Big-endian: bytes 0x01 0x02 give 258; an index past the end throws
            // IndexOutOfRangeException.
            return (b[at] << 8) | b[at + 1];
        }

        // One APDU: its type, and its body after the 2-byte length.
        private static byte[] ReadApdu(ParcelFileDescriptor.AutoCloseInputStream input, out int type)
        {
            // The header holds the type word and the body length; the whole body is read, so the
            // next call starts on the next APDU, and a length of 0 gives an empty body.
            var header = ReadFully(input, 4);
            type = Word(header, 0);
            return ReadFully(input, Word(header, 2));
        }

        private static byte[] ReadFully(ParcelFileDescriptor.AutoCloseInputStream input, int length)
        {
            var buffer = new byte[length];
            // Read may return fewer bytes than asked, so the loop runs until length is reached; a
            // negative count means the stream ended and becomes an IOException that ends the
            // channel.
            for (int read = 0; read < length; )
            {
                int n = input.Read(buffer, read, length - read);
                if (n < 0)
                    throw new Java.IO.IOException("health channel closed");
                read += n;
            }
            return buffer;
        }
    }
}
