/*
 * BaseDevice bound to Zephyr records. ZephyrDeviceFinder has already set the parser it receives
 * for COPD or LUNG.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public class ZephyrDevice : BaseDevice<ZephyrRecord>, IZephyrDevice
    {
        public ZephyrDevice(IBluetoothDevice noninBluetooth, IDeviceResponseParser<ZephyrRecord> parser, IZephyrInitializer noninInitializer)
            : base(noninBluetooth, parser, noninInitializer)
        {
        }
    }
}
