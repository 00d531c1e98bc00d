/*
 * Finder contract for its device type; adds nothing to IDeviceFinder.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public interface INoninDeviceFinder : IDeviceFinder<INoninDevice>
    {
    }
}
