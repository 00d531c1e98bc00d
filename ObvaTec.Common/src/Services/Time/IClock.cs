/*
 * Supplies the current time through Now, so code can read the time from a replaceable source.
 */
using System;
namespace ObvaTec.Common.Services.Time
{
    public interface IClock
    {
        DateTime Now { get; }
    }
}
