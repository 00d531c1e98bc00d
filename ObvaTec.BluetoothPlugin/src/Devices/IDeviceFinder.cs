namespace ObvaTec.BluetoothPlugin.Devices
{
    public interface IDeviceFinder<TDevice> where TDevice : class
    {
        /// <summary>
        /// Request the device be enabled if it isn't already.
        /// </summary>
        /// <returns>True if the device is enabled.</returns>
        bool EnsureEnabled();

        /// <summary>
        /// Find a device
        /// </summary>
        TDevice Find();
    }
}
