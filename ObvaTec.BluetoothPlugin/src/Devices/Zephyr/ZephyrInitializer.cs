/*
 * Setup step that sends nothing, so Connected is reported as soon as the link opens.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public class ZephyrInitializer : IZephyrInitializer
    {
        #region IDeviceInitializer Members

        public void InitializeDevice(IBluetoothService bluetoothService)
        {
        }

        #endregion
    }
}
