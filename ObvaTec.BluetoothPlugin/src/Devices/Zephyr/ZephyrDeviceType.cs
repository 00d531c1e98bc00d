/*
 * The two Zephyr device kinds that InitializeForDeviceType accepts.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public enum ZephyrDeviceType
    {
        Copd,
        Lung
    }
}
