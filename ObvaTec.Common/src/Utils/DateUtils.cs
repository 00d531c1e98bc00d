/*
 * Returns whole milliseconds since the Unix epoch in UTC; the long cast drops any fractional part.
 */
using System;

namespace ObvaTec.Common.Utils
{
    public class DateUtils
    {
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long CurrentTimeMillis()
        {
            return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }
    }
}
