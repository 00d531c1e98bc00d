/*
 * Picks the first device whose name contains Nonin, matching case exactly, and builds a
 * NoninDevice with a container-resolved parser and the initializer that writes CommandD8.
 */
using System.Linq;
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public class NoninDeviceFinder : BaseDeviceFinder<INoninDevice>, INoninDeviceFinder
    {
        public NoninDeviceFinder(IBluetoothDeviceFinderFactory finderFactory)
            : base(finderFactory)
        {
        }

        protected override INoninDevice FindDevice(IBluetoothDeviceFinder finder)
        {
            var bluetoothDevice =
                finder.Devices.FirstOrDefault(x => x.Name != null && x.Name.Contains("Nonin"));
            if (bluetoothDevice == null)
                return null;

            var parser = Mvx.Resolve<IDeviceResponseParser<NoninRecord>>();
            var initializer = Mvx.Resolve<INoninInitializer>();

            return new NoninDevice(bluetoothDevice, parser, initializer);
        }
    }
}
