/*
 * Reassembles fixed-length messages from received chunks and reads a three-character decimal field
 * from each as a value in hundredths. Chunks build up in _messageBuffer across calls, so one
 * instance must serve a single device stream. InitializeForDeviceType must run first to set the
 * message length and field offset.
 */
using System;
using System.Collections.Generic;

namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public class ZephyrResponseParser : IZephyrResponseParser
    {
        #region Fields

        private int DeviceMessageLength { get; set; }
        private int TriByteStartIndex { get; set; }
        private List<byte> _messageBuffer = new List<byte>();

        /// <summary>
        /// COPD uses 65-byte messages with the field at bytes 29 to 31; LUNG uses 50-byte messages
        /// with the field at bytes 14 to 16.
        /// </summary>
        public void InitializeForDeviceType(ZephyrDeviceType deviceType)
        {
            switch (deviceType)
            {
                case ZephyrDeviceType.Copd:
                    {
                        DeviceMessageLength = 65;
                        TriByteStartIndex = 29;
                        break;
                    }
                case ZephyrDeviceType.Lung:
                    {
                        DeviceMessageLength = 50;
                        TriByteStartIndex = 14;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("deviceType");
            }
        }

        #endregion Fields

        #region IDeviceResponseParser<ZephyrRecord> Members

        public ZephyrRecord ParseDeviceResponse(byte[] response)
        {
            // The buffer grows until a full message is present; until then an empty record with
            // LungFunction 0 is returned.
            _messageBuffer.AddRange(response);
            if (_messageBuffer.Count < DeviceMessageLength)
            {
                return new ZephyrRecord();
            }
            // Only one message is taken per call, and any extra bytes wait for the next chunk.
            // Example with LUNG: after chunks of 30 and 30 bytes, the second call takes 50 bytes
            // and keeps 10.
            var message = _messageBuffer.GetRange(0, DeviceMessageLength).ToArray();
            _messageBuffer.RemoveRange(0, DeviceMessageLength);
            response = message;
            if (response.Length >= DeviceMessageLength)
            {
                String str = new String(new[]
                {
                    (char)response[TriByteStartIndex], (char)response[TriByteStartIndex + 1],
                    (char)response[TriByteStartIndex + 2]
                });
                int value;
                float number = 0f;
                // Each byte becomes one char, so the characters "345" give 345 / 100 = 3.45.
                // TryParse also accepts a sign or surrounding spaces; anything else leaves the
                // value at 0.
                if (Int32.TryParse(str, out value))
                {
                    number = (float)value / 100F;
                }
                return new ZephyrRecord
                {
                    LungFunction = number
                };
            }
            return new ZephyrRecord();
        }


        #endregion
    }
}
