/*
 * Creates Bluetooth services, with a separate factory method for MyGlucoHealth.
 */
namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothServiceFactory
    {
        IBluetoothService Create();

        IBluetoothService CreateMyGlucoHealth();
    }
}
