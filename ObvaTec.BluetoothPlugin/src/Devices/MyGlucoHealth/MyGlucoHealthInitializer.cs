/*
 * Setup step that sends nothing, so BaseDevice reports Connected as soon as the link opens.
 */
namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public class MyGlucoHealthInitializer : IMyGlucoHealthInitializer
    {
        #region IDeviceInitializer Members

        public void InitializeDevice(IBluetoothService bluetoothService)
        {
        }

        #endregion
    }
}
