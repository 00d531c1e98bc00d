/*
 * Adds no members to IDeviceInitializer; only the type itself differs.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public interface IZephyrInitializer : IDeviceInitializer
    {
    }
}
