/*
 * Adds no members to IDeviceInitializer; only the type itself differs.
 */
namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public interface IMyGlucoHealthInitializer : IDeviceInitializer
    {
    }
}
