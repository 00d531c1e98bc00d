/*
 * Holds the command value that NoninInitializer sends, plus tests that match a single byte against
 * 6 and 0x15.
 */
namespace ObvaTec.BluetoothPlugin.Devices
{
    public class DataFormatConfig
    {
        public static short CommandD8 = 14404;

        public bool IsAck(byte paramByte)
        {
            return paramByte == 6;
        }

        public bool IsNack(byte paramByte)
        {
            return paramByte == 0x15;
        }
    }
}
