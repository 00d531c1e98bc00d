/*
 * Turns raw bytes received from a device into one typed data record.
 */
namespace ObvaTec.BluetoothPlugin.Devices
{
    public interface IDeviceResponseParser<TDataRecord>
    {
        TDataRecord ParseDeviceResponse(byte[] response);
    }
}
