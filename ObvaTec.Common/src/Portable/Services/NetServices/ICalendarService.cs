/*
 * Fetches calendar data from a URL while uploading a change set, and reports a success flag with
 * the result to a callback.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface ICalendarService
    {
        void GetCalendar(string url, MobileDataChangeSet uploadData, Action<bool, CalendarData> callback);
    }
}
