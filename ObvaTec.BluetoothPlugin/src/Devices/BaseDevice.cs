/*
 * Connects a found Bluetooth device through a service from IBluetoothServiceFactory and turns its
 * traffic into typed records. Start subscribes to the service's state and data events and then
 * calls Connect. Each received chunk goes to the parser, and any non-null result is raised as
 * ReadingFound. State changes are passed on as StateChanged; on Connected the initializer runs
 * first, so the device gets its setup bytes before subscribers hear of the connection. Stop
 * unsubscribes and stops the service, after which Start builds a fresh one.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;

namespace ObvaTec.BluetoothPlugin.Devices
{
    public class BaseDevice<TRecord> : IDevice<TRecord> where TRecord : class, IDeviceRecord
    {
        private readonly IBluetoothDevice _bluetoothDevice;
        private readonly IDeviceResponseParser<TRecord> _parser;
        private readonly IDeviceInitializer _initializer;
        private IBluetoothService _bluetoothService;

        public BaseDevice(IBluetoothDevice bluetoothDevice, IDeviceResponseParser<TRecord> parser,
            IDeviceInitializer initializer)
        {
            _bluetoothDevice = bluetoothDevice;
            _parser = parser;
            _initializer = initializer;
        }

        public string Name
        {
            get { return _bluetoothDevice.Name; }
        }

        /// <summary>
        /// Returns early while a service exists, so repeated Start calls do not open a second
        /// connection.
        /// </summary>
        public void Start()
        {
            if (_bluetoothService != null)
                return;

            var factory = Mvx.Resolve<IBluetoothServiceFactory>();
            // MyGlucoHealthDevice instances, including any subclasses, get their service from
            // CreateMyGlucoHealth; all other devices use Create.
            if (this is MyGlucoHealthDevice)
            {
                _bluetoothService = factory.CreateMyGlucoHealth();
            }
            else
            {
                _bluetoothService = factory.Create();
            }
            // _bluetoothService stays null here, so a later Start tries again.
            if (_bluetoothService == null)
            {
                StateChanged.Raise(this, BluetoothServiceState.Failed);
                return;
            }

            // Handlers are attached before Connect so that the Connecting state raised inside
            // Connect is seen.
            _bluetoothService.CurrentStateChanged += BluetoothServiceOnCurrentStateChanged;
            _bluetoothService.MessagePartReceived += BluetoothServiceOnMessagePartReceived;

            _bluetoothService.Connect(_bluetoothDevice);
        }

        public void Stop()
        {
            if (_bluetoothService == null)
                return;

            // Detached before Stop, so the None state raised by the service's Stop does not reach
            // StateChanged.
            _bluetoothService.MessagePartReceived -= BluetoothServiceOnMessagePartReceived;
            _bluetoothService.CurrentStateChanged -= BluetoothServiceOnCurrentStateChanged;

            _bluetoothService.Stop();
            _bluetoothService = null;
        }

        private void BluetoothServiceOnMessagePartReceived(object sender, MvxValueEventArgs<byte[]> args)
        {
            // Each chunk is parsed on its own. Only a null result is skipped; records whose
            // IsValid is false are still raised.
            TRecord record = _parser.ParseDeviceResponse(args.Value);
            if (record == null)
                return;

            ReadingFound.Raise(this, record);
        }

        public event EventHandler<MvxValueEventArgs<BluetoothServiceState>> StateChanged;

        private void BluetoothServiceOnCurrentStateChanged(object sender, MvxValueEventArgs<BluetoothServiceState> mvxValueEventArgs)
        {
            switch (mvxValueEventArgs.Value)
            {
                case BluetoothServiceState.Connected:
                    {
                        // With BaseBluetoothService this runs inside its SyncLock on the thread
                        // that reported the connection, so any bytes written here go out before
                        // StateChanged reports Connected.
                        _initializer.InitializeDevice(_bluetoothService);
                        // Jumps to the shared branch, so Connected is raised like the other states
                        // once initialization is done.
                        goto case BluetoothServiceState.Failed;
                    }
                case BluetoothServiceState.None:
                case BluetoothServiceState.Connecting:

                case BluetoothServiceState.Failed:
                case BluetoothServiceState.Lost:
                    {
                        StateChanged.Raise(this, mvxValueEventArgs.Value);
                        break;
                    }
                default:
                    // Any state value other than the five listed throws from inside the event
                    // handler.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public event EventHandler<MvxValueEventArgs<TRecord>> ReadingFound;
    }
}
