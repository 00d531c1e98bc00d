/*
 * Supplies the current local time through IClock, read fresh on every access.
 */
using System;
namespace ObvaTec.Common.Services.Time
{
    public class Clock : IClock
    {        
        public DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
