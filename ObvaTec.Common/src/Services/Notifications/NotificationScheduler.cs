/*
 * Builds the schedule of local notifications: a timed download trigger, staggered alerts for
 * unnotified messages, and alarms for the next batch of upcoming events. Event alarms are tracked
 * in the repository's set-alarm records. Each rebuild first cancels and clears the recorded
 * alarms, then records the ids it just scheduled. Badge numbers on scheduled alerts start from the
 * count of due, unacknowledged events and rise by one per alert.
 */
using System;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Time;
using Cirrious.CrossCore;
using System.Linq;

namespace ObvaTec.Common.Services.Notifications
{
    public class NotificationScheduler : INotificationScheduler
    {
        readonly INotificationRegistry _notificationRegistry;
        readonly IAppSettings _appSettings;
        readonly IClock _clock;
        readonly IEventRepository _dbManager;

        public NotificationScheduler(INotificationRegistry notificationRegistry, IAppSettings appSettings, 
                                     IClock clock, IEventRepository dbManager)
        {
            _notificationRegistry = notificationRegistry;
            _appSettings = appSettings;
            _clock = clock;
            _dbManager = dbManager;
        }

        public void ClearAnyAlarmForEvent(Event e)
        {
            _notificationRegistry.CancelForEventId(e.Id);
        }

        public void ScheduleSyncronizeNotification()
        {
            var span = _appSettings.MobileRefreshInterval;
            // A zero or negative refresh interval disables the download trigger. The earlier
            // trigger then stays in place, because the cancel below is skipped.
            if (span.TotalMinutes <= 0)
            {
                Mvx.Trace("No Setup Reminder Download ...");
                return;
            }

            // With Now at 10:00 and a 30-minute interval, the trigger fires at 10:30; the previous
            // trigger is cancelled first, so only one is pending.
            var nextDownloadNotificationDateTime = _clock.Now.Add(span);

            RemoveDownloadNotification();
            Mvx.Trace("Setup trigger for the download on time: {0}", nextDownloadNotificationDateTime);
            
            var notification = new DownloadNotification
            {
                When = nextDownloadNotificationDateTime
            };
            
            // Unlike event and message alerts, sound is off and no badge number is given.
            _notificationRegistry.Schedule("Launch".Local(), "Fensabex Care needs to update reminders".Local(), false, null, notification);
            
            _appSettings.NextScheduledIcalDownloadDateTime = nextDownloadNotificationDateTime;
            Mvx.Trace("ScheduledDownloadTime:{0}, nextDownloadNotificationDateTime.SecondsSinceReferenceDate: {1}", _appSettings.NextScheduledIcalDownloadDateTime, nextDownloadNotificationDateTime);
        }

        public void SetupNewMessagesNotification()
        {
            Mvx.Trace("------------------------------");
            Mvx.Trace("SetupNewMessagesNotification");

            var messages = _dbManager.GetMessageNotNotified().ToList();

            var iconBadgeNumber = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents).Count();

            // Message alerts are timed from the system clock, not IClock. With two due events and
            // three messages, they fire 30, 33 and 36 seconds from now with badges 3, 4 and 5.
            var now = DateTime.Now;

            var index = 0;
            foreach (var m in messages)
            {
                Mvx.Trace("Upcoming Event:{0}", m.MessageText);

                _notificationRegistry.Schedule("Launch".Local(), m.MessageText, _appSettings.AlarmEnabled,
                                               ++iconBadgeNumber, new MessageNotification()
                                               {
                                                   When = now.AddSeconds(30 + index),
                                                   MessageId = m.Id,
                                                   MessageText = m.MessageText,
                                                   MessageSender = m.Sender,
                                               });
                index += 3;
                Mvx.Trace("notification: ApplicationIconBadgeNumber:{0}, ID {1}, Name {2}", iconBadgeNumber,
                          m.Id, m.MessageText);
            }
        }

        public void SetupNextBatchOfEventNotification()
        {
            Mvx.Trace("------------------------------");
            Mvx.Trace("SetupNextBatchOfEventNotification");

            // Cancelling before scheduling keeps the recorded alarms equal to what is pending; if
            // InsertAlarms ran first, this step would cancel the new alarms.
            RemoveAllEventNotifications();

            var events = _dbManager.GetNextBatchOfUpcomingEvent().ToList();

            var iconBadgeNumber = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents).Count();

            Mvx.Trace("Upcoming Event Count:{0}", events.Count());

            foreach (var e in events)
            {
                Mvx.Trace("Upcoming Event:{0}", e.Summary);

                // Each alarm fires at the event's NotifyTime, which RecalculateNotifyTime derives
                // from StartTime unless a postpone was used.
                _notificationRegistry.Schedule("Launch".Local(), e.Summary, _appSettings.AlarmEnabled,
                                               ++iconBadgeNumber, new EventNotification()
                                               {
                                                   When = e.NotifyTime,
                                                   EventId = e.Id,
                                                   Summary = e.Summary,
                                               });
                Mvx.Trace("notification: FireDate: {0}, ApplicationIconBadgeNumber:{1}, ID {2}, Name {3}", e.NotifyTime,
                          iconBadgeNumber, e.Id, e.Summary);
            }

            // Records the scheduled ids so the next rebuild or RemoveAllNotifications can cancel
            // them.
            _dbManager.InsertAlarms(events.Select(e => e.Id).ToList());
        }

        /// <summary>
        /// Cancels the pending alarm, marks the event acknowledged, and then stamps UpdateDate with
        /// the clock time.
        /// </summary>
        public void MarkEventNotificationAsAcknowledged(Event e)
        {
            _notificationRegistry.CancelForEventId(e.Id);
            _dbManager.MarkEventNotificationAsAcknowledged(e);

            _appSettings.UpdateDate = _clock.Now;
        }

        /// <summary>
        /// Only updates the repository; no platform notification is cancelled for messages.
        /// </summary>
        public void MarkMessageNotificationAsAcknowledged(Message m)
        {
            _dbManager.MarkMessageNotificationAsAcknowledged(m);
        }

        public void RemoveAllNotifications()
        {
            RemoveDownloadNotification();
            RemoveAllEventNotifications();
        }

        void RemoveDownloadNotification()
        {
            _notificationRegistry.CancelDownloadNotification();
        }

        /// <summary>
        /// Cancels each recorded alarm, then empties the record so the same alarms are not
        /// cancelled again.
        /// </summary>
        void RemoveAllEventNotifications()
        {
            foreach (var alarm in _dbManager.GetAllSetAlarms())
            {
                _notificationRegistry.CancelForEventId(alarm.Id);
            }
            _dbManager.ClearAllSetAlarms();
        }
    }
}
