/*
 * Picks the first device whose name contains COPD or LUNG, matching case exactly. It resolves a
 * parser, sets the parser's message layout from the name, and then builds the ZephyrDevice.
 */
using System.Linq;
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public class ZephyrDeviceFinder : BaseDeviceFinder<IZephyrDevice>, IZephyrDeviceFinder
    {
        public ZephyrDeviceFinder(IBluetoothDeviceFinderFactory finderFactory)
            : base(finderFactory)
        {
        }

        protected override IZephyrDevice FindDevice(IBluetoothDeviceFinder finder)
        {
            var bluetoothDevice =
                finder.Devices.FirstOrDefault(x => x.Name != null && (x.Name.Contains("COPD") || x.Name.Contains("LUNG")));
            if (bluetoothDevice == null)
                return null;

            var parser = Mvx.Resolve<IZephyrResponseParser>();
            var initializer = Mvx.Resolve<IZephyrInitializer>();

            // COPD wins when a name contains both. This call must come before the parser sees any
            // data, because it is the only place the message length and field offset are set.
            parser.InitializeForDeviceType(bluetoothDevice.Name.Contains("COPD") ? ZephyrDeviceType.Copd : ZephyrDeviceType.Lung);
            return new ZephyrDevice(bluetoothDevice, parser, initializer);
        }
    }
}
