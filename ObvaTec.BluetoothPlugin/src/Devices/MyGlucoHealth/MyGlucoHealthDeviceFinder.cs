/*
 * Picks the first paired device whose name contains myglucohealth in any letter case, and builds a
 * MyGlucoHealthDevice with a parser and initializer resolved from the container.
 */
using System.Linq;
using Cirrious.CrossCore;

namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public class MyGlucoHealthDeviceFinder : BaseDeviceFinder<IMyGlucoHealthDevice>, IMyGlucoHealthDeviceFinder
    {
        public MyGlucoHealthDeviceFinder(IBluetoothDeviceFinderFactory finderFactory)
            : base(finderFactory)
        {
        }

        protected override IMyGlucoHealthDevice FindDevice(IBluetoothDeviceFinder finder)
        {
            // ToLower makes the match case-insensitive, devices with a null name are skipped, and
            // when several devices match, the finder's list order decides.
            var bluetoothDevice =
                finder.Devices.FirstOrDefault(x => x.Name != null && x.Name.ToLower().Contains("myglucohealth"));
            if (bluetoothDevice == null)
                return null;

            var parser = Mvx.Resolve<IDeviceResponseParser<MyGlucoHealthRecord>>();
            var initializer = Mvx.Resolve<IMyGlucoHealthInitializer>();

            return new MyGlucoHealthDevice(bluetoothDevice, parser, initializer);
        }
    }
}
