/*
 * Static helpers over event and message records: date filters relative to the local system date,
 * field-by-field equality checks against a DbList, and computing when an event's reminder should
 * fire.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;
using System.Linq;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.Services.Repository
{
    public static class DbManagerUtils
    {
        /// <summary>
        /// An event counts as today's if it starts today, ends today, or spans today; an event from
        /// Monday to Wednesday is included on Tuesday.
        /// </summary>
        public static List<Event> GetTodaysEventsOnly(IEnumerable<Event> events)
        {
            return events.Where(e => e.StartTime.Date  == DateTime.Today || e.EndTime.Date  == DateTime.Today || (e.StartTime.Date < DateTime.Today && e.EndTime.Date > DateTime.Today)).ToList();
        }

        /// <summary>
        /// Keeps events that start or end today or later, so one still running today is kept.
        /// </summary>
        public static List<Event> GetTodaysAndFutureEventsOnly(List<Event> events)
        {
            return events.Where(e => e.StartTime.Date  >= DateTime.Today || e.EndTime.Date  >= DateTime.Today).ToList();
        }

        /// <summary>
        /// True only if a stored record has the same Id and equal times, location, description,
        /// summary and icon; any changed field gives false.
        /// </summary>
        public static bool IsExistSameEvent(Event e, DbList<Event> events)
        {
            return events.Any(p => p.Id == e.Id &&
            p.StartTime == e.StartTime &&
            p.EndTime == e.EndTime &&
            p.Location == e.Location &&
            p.Description == e.Description &&
            p.Summary == e.Summary &&
            p.Icon == e.Icon);
        }

        /// <summary>
        /// Leaves NotifyTime alone if a postpone was used. Otherwise it sets NotifyTime and returns
        /// the same instance. A 10:00 start with NotifyBefore 2 and HOUR gives 08:00. WEEK
        /// subtracts seven days per unit. No NotifyBefore, or any other interval string, gives
        /// StartTime.
        /// </summary>
        public static Event RecalculateNotifyTime(Event e)
        {
            if (!e.PostponeUsed)
            {
                DateTime t = e.StartTime;

                if (e.NotifyBefore.HasValue)
                {
                    if (e.NotifyBeforeInterval == "MINUTE")
                        t = e.StartTime.AddMinutes(-1 * e.NotifyBefore.Value);
                    else if (e.NotifyBeforeInterval == "HOUR")
                        t = e.StartTime.AddHours(-1 * e.NotifyBefore.Value);
                    else if (e.NotifyBeforeInterval == "DAY")
                        t = e.StartTime.AddDays(-1 * e.NotifyBefore.Value);
                    else if (e.NotifyBeforeInterval == "WEEK")
                        t = e.StartTime.AddDays(-7 * e.NotifyBefore.Value);
                }

                e.NotifyTime = t;
            }

            return e;
        }

        /// <summary>
        /// Acknowledged is also compared, so acknowledging a message makes it differ from its
        /// stored copy.
        /// </summary>
        public static bool IsExistsSameMessage(Message m, DbList<Message> messages)
        {
            return messages.Any(p => p.Id == m.Id &&
                                     p.Sender == m.Sender &&
                                     p.Senttime == m.Senttime &&
                                     p.MessageText == m.MessageText && p.Acknowledged == m.Acknowledged);
        }

        public static bool IsExistSameEventTodoList(EventTodolist etdl, DbList<EventTodolist> dbList)
        {
            return dbList.Any(p => p.Id == etdl.Id && p.EventId == etdl.EventId && p.TodoListId == etdl.TodoListId);
        }
    }
}
