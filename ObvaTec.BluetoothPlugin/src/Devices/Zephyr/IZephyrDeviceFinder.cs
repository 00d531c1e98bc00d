/*
 * Finder contract for its device type; adds nothing to IDeviceFinder.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public interface IZephyrDeviceFinder : IDeviceFinder<IZephyrDevice>
    {
    }
}
