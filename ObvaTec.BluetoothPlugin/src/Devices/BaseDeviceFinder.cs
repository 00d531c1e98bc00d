/*
 * Shared search step for device finders: it checks that Bluetooth is enabled, gets a platform
 * finder, and lets the subclass pick a device, returning null when any step yields nothing.
 */
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Devices
{
    public abstract class BaseDeviceFinder<TDevice> : IDeviceFinder<TDevice> where TDevice : class
    {
        private readonly IBluetoothDeviceFinderFactory _bluetoothDeviceFinderFactory;

        protected abstract TDevice FindDevice(IBluetoothDeviceFinder finder);

        public BaseDeviceFinder(IBluetoothDeviceFinderFactory finderFactory)
        {
            _bluetoothDeviceFinderFactory = finderFactory;
        }

        /// <summary>
        /// Only reports the factory's check; nothing here changes the adapter.
        /// </summary>
        public bool EnsureEnabled()
        {
            return _bluetoothDeviceFinderFactory.CheckEnabled();
        }

        public TDevice Find()
        {
            // Checked again on every Find, so callers need not call EnsureEnabled first.
            if (!_bluetoothDeviceFinderFactory.CheckEnabled())
                return default(TDevice);

            IBluetoothDeviceFinder finder = _bluetoothDeviceFinderFactory.CreateFinder();
            if (finder == null)
                return default(TDevice);

            return FindDevice(finder);
        }
    }
}
