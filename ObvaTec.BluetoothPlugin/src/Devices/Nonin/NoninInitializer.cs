/*
 * On connect, writes CommandD8 as the two bytes BitConverter gives for a short, in the platform's
 * byte order.
 */
using System;

namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public class NoninInitializer : INoninInitializer
    {
        #region IDeviceInitializer Members

        public void InitializeDevice(IBluetoothService bluetoothService)
        {
            bluetoothService.Write(BitConverter.GetBytes(DataFormatConfig.CommandD8));
        }

        #endregion
    }
}
