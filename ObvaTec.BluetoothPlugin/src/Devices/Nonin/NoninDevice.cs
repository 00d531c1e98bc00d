/*
 * BaseDevice bound to Nonin records, with no behavior beyond the typed constructor.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public class NoninDevice : BaseDevice<NoninRecord>, INoninDevice
    {
        public NoninDevice(IBluetoothDevice noninBluetooth, IDeviceResponseParser<NoninRecord> parser, INoninInitializer noninInitializer)
            : base(noninBluetooth, parser, noninInitializer)
        {
        }
    }
}
