/*
 * Turns one received chunk into a NoninRecord by decoding its four bytes with SerialDataF8 and
 * setting any value outside its plausible range to 0.
 */
namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public class NoninResponseParser : IDeviceResponseParser<NoninRecord>
    {
        #region Fields

        public const int DeviceMessageLength = 4;

        #endregion Fields

        #region IDeviceResponseParser<NoninRecord> Members

        /// <summary>
        /// Works on each chunk as the read loop delivers it, with no buffering. A chunk of any
        /// other length, including a split or merged frame, yields a record with both values 0
        /// rather than null.
        /// </summary>
        public NoninRecord ParseDeviceResponse(byte[] response)
        {
            // Each message must be 4 bytes, otherwise ignore.
            if (response == null || response.Length != DeviceMessageLength)
            {
                return new NoninRecord
                {
                    HeartRate = 0,
                    OxygenSaturation = 0
                };
            }
            // Each byte converts implicitly to short, so each field holds 0 to 255.
            var data = new SerialDataF8(response[0], response[1], response[2], response[3]);
            return new NoninRecord
            {
                HeartRate = GetPhysicallyPosssibleHeartRate(data.GetHeartRate()),
                OxygenSaturation = GetPhysicallyPossibleOxygenSaturation(data.GetSp02Rate())
            };
        }

        private static int GetPhysicallyPosssibleHeartRate(int heartRate)
        {
            // Accepts 20 to 250 inclusive; e.g. 138 is kept, while 15 or 300 becomes 0.
            return heartRate < 20 || heartRate > 250 ? 0 : heartRate;
        }

        private float GetPhysicallyPossibleOxygenSaturation(float oxygenSaturation)
        {
            // Accepts 60 to 100 inclusive. SerialDataF8 can return values up to 127, and anything
            // above 100 becomes 0.
            return oxygenSaturation < 60 || oxygenSaturation > 100 ? 0 : oxygenSaturation;
        }

        #endregion
    }
}
