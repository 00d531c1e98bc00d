/*
 * Buffers byte chunks from a glucose meter and decodes each complete 13-byte message into a dated
 * blood-sugar record. ParseDeviceResponse appends incoming bytes to a shared buffer. Only once 13
 * bytes are held does it remove them and pass the packed six-byte field block, which starts at
 * offset 5, to the nested Record. Record unpacks bit fields for date, time, temperature, result
 * and event, and can pack them back with ToBytes or round-trip them through a dash-separated
 * string. The meter result is read in mg/dL and converted to mmol/L for the returned record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public class MyGlucoHealthResponseParser : IDeviceResponseParser<MyGlucoHealthRecord>
    {
        /// <summary>
        /// Bytes per complete meter message; while fewer than this are buffered, a placeholder
        /// record is returned.
        /// </summary>
        public const int DeviceMessageLength = 13;

        /// <summary>
        /// Keeps bytes across calls, so a message split over several reads is reassembled; bytes
        /// beyond one message stay here for the next call.
        /// </summary>
        List<byte> _messageBuffer = new List<byte>();

        /// <summary>
        /// Offset inside a message where the six packed record bytes begin; 5 + Record.SIZE is 11,
        /// which fits inside the 13-byte message.
        /// </summary>
        public const int DeviceMessageIndexForDataStart = 5;

        public MyGlucoHealthRecord ParseDeviceResponse(byte[] response)
        {
            if (response != null)
                _messageBuffer.AddRange(response);
            // A null chunk or a short buffer yields DateTime.MinValue with zero blood sugar, which
            // callers must treat as no reading; on a null chunk, buffered bytes are kept even if a
            // full message is already present.
            if (response == null || _messageBuffer.Count < DeviceMessageLength)
            {
                return new MyGlucoHealthRecord {MeasurementDate = DateTime.MinValue,BloodSugar = 0.0f};
            }
            
            // Only the first 13 bytes are consumed; with 20 bytes buffered, 7 remain for the next
            // call.
            response = _messageBuffer.Take(DeviceMessageLength).ToArray();
            _messageBuffer.RemoveRange(0, DeviceMessageLength);

            var record = new Record(response, DeviceMessageIndexForDataStart);

            // The year field counts years since 2000; an out-of-range month, day, hour or minute
            // makes the DateTime constructor throw.
            var meterRecrod = new MyGlucoHealthRecord
                {
                    MeasurementDate = new DateTime(2000 + record.Year, record.Mon, record.Day, record.Hour, record.Min, 0),
                    BloodSugar = ConvertFromMgDLToMmolL(record.Result),
                };
            return meterRecrod;
        }

        /// <summary>
        /// Divides by 18.02 and rounds to two decimals; 180 mg/dL gives 9.99 mmol/L.
        /// </summary>
        private float ConvertFromMgDLToMmolL(int bloodSugarMgDl)
        {
            return Convert.ToSingle(Math.Round((decimal)(bloodSugarMgDl / 18.02f), 2));
        }

        /// <summary>
        /// One meter reading packed into six bytes: year takes 7 bits, month 4, day 5, temperature
        /// 6, result 10, event 5, hour 5 and minute 6.
        /// </summary>
        public class Record
        {
            private const string TAG = "Meter Record";

            public const int SIZE = 6;

            /// <summary>
            /// Single-bit masks that fit the five-bit Event field.
            /// </summary>
            public const int EVENT_BMEL = 0x10;
            public const int EVENT_MEAL = 0x08;
            public const int EVENT_MEDI = 0x04;
            public const int EVENT_EXER = 0x02;
            public const int EVENT_ATTN = 0x01;

            private int _year;
            private int _mon;
            private int _day;
            private int _temp;
            private int _result;
            private int _event;
            private int _hour;
            private int _min;
            private int _ampm;


            /// <summary>
            /// Unpacks the six bytes at start, so buf must hold at least start + 6 bytes; for
            /// example, the bytes 0x30 and 0x6F give year 24, month 0 * 8 + 3 = 3 and day 15.
            /// </summary>
            public Record(byte[] buf, int start)
            {
                _year = (buf[start] >> 1) & 0x7f;
                _mon = ((buf[start] & 0x01) << 3) + ((buf[start + 1] & 0xe0) >> 5);
                _day = (buf[start + 1]) & 0x1f;
                _temp = (buf[start + 2] >> 2) & 0x3f;
                // The result spans two bytes: low bits 0b01 in byte 2 with byte 3 at 0x2C give 256
                // + 44 = 300.
                _result = ((buf[start + 2] & 0x03) << 8) + (buf[start + 3] & 0xff);
                _event = (buf[start + 4] & 0xf8) >> 3;
                // The hour spans two bytes: 0x03 in byte 4 and 0x40 in byte 5 give 12 + 1 = 13.
                _hour = ((buf[start + 4] & 0x07) << 2) + ((buf[start + 5] & 0xc0) >> 6);
                _min = (buf[start + 5]) & 0x3f;
                // Ampm has no place in the packed format, so it is zero after decoding.
                _ampm = 0;
            }

            /// <summary>
            /// Builds a record from values that are already unpacked, with no range checks;
            /// ParseLastSync uses this constructor.
            /// </summary>
            public Record(int year, int mon, int day, int temp, int result, int evt, int hour, int min)
            {
                _year = year;
                _mon = mon;
                _day = day;
                _temp = temp;
                _result = result;
                _event = evt;
                _hour = hour;
                _min = min;
                _ampm = 0;
            }

            /// <summary>
            /// Joins eight fields with dashes in the order ParseLastSync reads them back; Ampm is
            /// left out.
            /// </summary>
            public virtual string ConvertToLastSync()
            {
                return _year + "-" + _mon + "-" + _day + "-" + _temp + "-" + _result + "-" + _event + "-" + _hour + "-" + _min;
            }

            /// <summary>
            /// Returns null for null or empty input, and also for malformed input such as fewer
            /// than eight parts or non-numeric parts, because every exception is swallowed; parts
            /// beyond the eighth are ignored.
            /// </summary>
            public static Record ParseLastSync(string value)
            {
                Cirrious.CrossCore.Mvx.Trace("Parse Last Sync: " + value);
                if (value == null || value.Equals(""))
                {
                    return null;
                }
                Record record = null;

                try
                {
                    String[] data = value.Split('-');

                    int year = Convert.ToInt32(data[0]);
                    int mon = Convert.ToInt32(data[1]);
                    int day = Convert.ToInt32(data[2]);
                    int temp = Convert.ToInt32(data[3]);
                    int result = Convert.ToInt32(data[4]);
                    int evt = Convert.ToInt32(data[5]);
                    int hour = Convert.ToInt32(data[6]);
                    int min = Convert.ToInt32(data[7]);

                    record = new Record(year, mon, day, temp, result, evt, hour, min);
                }
                catch (Exception)
                {
                    // ignored
                }

                return record;
            }

            public virtual int Year
            {
                set
                {
                    _year = value;
                }
                get
                {
                    return _year;
                }
            }


            public virtual int Mon
            {
                set
                {
                    _mon = value;
                }
                get
                {
                    return _mon;
                }
            }


            public virtual int Day
            {
                set
                {
                    _day = value;
                }
                get
                {
                    return _day;
                }
            }


            public virtual int Hour
            {
                set
                {
                    _hour = value;
                }
                get
                {
                    return _hour;
                }
            }


            public virtual int Min
            {
                set
                {
                    _min = value;
                }
                get
                {
                    return _min;
                }
            }


            public virtual int Ampm
            {
                set
                {
                    _ampm = value;
                }
                get
                {
                    return _ampm;
                }
            }


            public virtual int Event
            {
                set
                {
                    _event = value;
                }
                get
                {
                    return _event;
                }
            }


            public virtual int Result
            {
                set
                {
                    _result = value;
                }
                get
                {
                    return _result;
                }
            }


            public virtual int Temp
            {
                set
                {
                    _temp = value;
                }
                get
                {
                    return _temp;
                }
            }


            /// <summary>
            /// Mixes every field except Temp using the multiplier 31, so records that differ only
            /// in temperature share a hash.
            /// </summary>
            public override int GetHashCode()
            {
                var result = 1;
                result = 31 * result + _ampm;
                result = 31 * result + _day;
                result = 31 * result + _event;
                result = 31 * result + _hour;
                result = 31 * result + _min;
                result = 31 * result + _mon;
                result = 31 * result + _result;
                result = 31 * result + _year;
                return result;
            }

            /// <summary>
            /// Query-string style text of the fields; Equals compares these strings, so Temp and
            /// Ampm play no part in equality.
            /// </summary>
            public override string ToString()
            {
                return "&yr=" + _year
                       + "&mo=" + _mon
                       + "&da=" + _day
                       + "&val=" + _result
                       + "&act=" + _event
                       + "&hr=" + _hour
                       + "&min=" + _min;
            }

            /// <summary>
            /// Inverse of the byte constructor: each field is masked to its bit width and packed
            /// into the same six positions, so out-of-range values lose their high bits.
            /// </summary>
            public virtual byte[] ToBytes()
            {
                return new byte[] {
                    (byte) ((_year << 1 & 0xfe) + (_mon >> 3 & 0x01)),
                    (byte) ((_mon << 5 & 0xe0) + (_day & 0x1f)),
                    (byte) (((_temp & 0x3f) << 2) + (_result >> 8 & 0x03)),
                    (byte) (_result & 0xff),
                    (byte) ((_event << 3 & 0xf8) + (_hour >> 2 & 0x07)),
                    (byte) ((_hour << 6 & 0xc0) + (_min & 0x3f))
	    };
            }

            /// <summary>
            /// Requires exactly the same runtime type, then compares the ToString output of both
            /// records.
            /// </summary>
            public override Boolean Equals(object o)
            {
                if (o == null)
                    return false;
                if (GetType() != o.GetType())
                    return false;

                return o.ToString().Equals(ToString());
            }
        }
    }
}
