/*
 * BaseDevice bound to MyGlucoHealth records. BaseDevice.Start recognizes this type and asks the
 * factory for CreateMyGlucoHealth instead of Create.
 */
namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public class MyGlucoHealthDevice : BaseDevice<MyGlucoHealthRecord>, IMyGlucoHealthDevice
    {
        public MyGlucoHealthDevice(IBluetoothDevice bluetoothDevice, IDeviceResponseParser<MyGlucoHealthRecord> parser, IMyGlucoHealthInitializer initializer)
            : base(bluetoothDevice, parser, initializer)
        {
        }
    }
}
