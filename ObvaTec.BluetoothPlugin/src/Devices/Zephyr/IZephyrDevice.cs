/*
 * Device contract for its own record type; adds nothing to IDevice.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public interface IZephyrDevice : IDevice<ZephyrRecord>
    {
    }
}
