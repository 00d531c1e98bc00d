/*
 * Adds no members to IDeviceInitializer; only the type itself differs.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public interface INoninInitializer : IDeviceInitializer
    {
    }
}
