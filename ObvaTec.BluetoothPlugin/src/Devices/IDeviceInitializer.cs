/*
 * Runs device-specific setup against an IBluetoothService that the caller passes in.
 */
namespace ObvaTec.BluetoothPlugin.Devices
{
    public interface IDeviceInitializer
    {
        void InitializeDevice(IBluetoothService bluetoothService);
    }
}
