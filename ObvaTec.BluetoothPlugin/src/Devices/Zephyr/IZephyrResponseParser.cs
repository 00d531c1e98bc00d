/*
 * A Zephyr response parser that can be set up for a given ZephyrDeviceType.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public interface IZephyrResponseParser : IDeviceResponseParser<ZephyrRecord>
    {
        void InitializeForDeviceType(ZephyrDeviceType deviceType);
    }
}
