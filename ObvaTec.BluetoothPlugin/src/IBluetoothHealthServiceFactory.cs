/*
 * Checks whether Bluetooth is enabled and creates a service for the chosen HealthService.
 */
namespace ObvaTec.BluetoothPlugin
{
    public interface IBluetoothHealthServiceFactory
    {
        bool CheckEnabled();

        IBluetoothHealthService Create(HealthService service);
    }
}
