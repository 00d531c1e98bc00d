/*
 * Finder contract for its device type; adds nothing to IDeviceFinder.
 */
namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public interface IMyGlucoHealthDeviceFinder : IDeviceFinder<IMyGlucoHealthDevice>
    {
    }
}
