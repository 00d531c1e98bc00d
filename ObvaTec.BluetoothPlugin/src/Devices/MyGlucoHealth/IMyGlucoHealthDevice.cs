/*
 * Device contract for its own record type; adds nothing to IDevice.
 */
namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public interface IMyGlucoHealthDevice : IDevice<MyGlucoHealthRecord>
    {
    }
}
