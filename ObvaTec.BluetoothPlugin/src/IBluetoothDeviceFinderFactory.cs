/*
 * Checks whether Bluetooth is enabled and creates device finders.
 */
namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothDeviceFinderFactory
    {
        bool CheckEnabled();

        IBluetoothDeviceFinder CreateFinder();
    }
}
