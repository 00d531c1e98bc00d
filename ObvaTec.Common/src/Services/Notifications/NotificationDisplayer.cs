/*
 * Reacts to app lifecycle events and arriving local notifications by refreshing the icon badge,
 * opening reminder or message screens, playing the alert sound and triggering data sync. The
 * constructor subscribes to every lifetime event, so handling starts as soon as an instance
 * exists. Event paths use the repository query for due, unacknowledged events: the entry that
 * starts latest opens the reminder view, and the count becomes the badge. After any arriving
 * notification, the event alarm batch is rebuilt through the scheduler, and a sync runs when the
 * sync service allows it.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Sound;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Messages;
using Cirrious.MvvmCross.Plugins.Messenger;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Common.Services.Notifications
{
    public class NotificationDisplayer : MvxNavigatingObject, INotificationDisplayer
    {
        readonly ILifetime _lifetime;
        readonly INotificationBadge _notificationBadge;
        readonly INotificationScheduler _notificationScheduler;
        readonly IEventRepository _dbManager;
        readonly IAudioPlay _notificationSound;
        readonly IAppSettings _appSettings;
        readonly IMvxMessenger _messenger;
        readonly IReachabilityEx _reachabilityEx;
        readonly ISyncDataService _syncDataService;

        public NotificationDisplayer(ILifetime lifetime, INotificationBadge notificationBadge,
            INotificationScheduler notificationScheduler, IEventRepository dbManager,
            IAudioPlayFactory audioPlayFactory, IAppSettings appSettings, IMvxMessenger messenger,
            IReachabilityEx reachabilityEx, ISyncDataService syncDataService)
        {
            _notificationBadge = notificationBadge;
            _notificationScheduler = notificationScheduler;
            _dbManager = dbManager;
            _appSettings = appSettings;
            _messenger = messenger;
            _reachabilityEx = reachabilityEx;
            _syncDataService = syncDataService;

            _lifetime = lifetime;
            // Launch and deactivation only refresh the badge. Activation reopens the newest due,
            // unacknowledged event, which covers reminders that came due while the app was not
            // active.
            _lifetime.Launched += LifetimeOnLaunched;
            _lifetime.Activated += LifetimeOnActivated;
            _lifetime.Deactivated += LifetimeOnDeactivated;
            _lifetime.NotificationArrived += LifetimeOnNotificationArrived;

            // One player is created here and reused, so Stop in ShowNextNotification and
            // ClearAlarmSound silences the same sound that Play started.
            _notificationSound = audioPlayFactory.Create("Assets/Audios/sms-received1.mp3");
        }

        void LifetimeOnLaunched(object sender, EventArgs eventArgs)
        {
            UpdateUnreadCount();
        }

        void LifetimeOnActivated(object sender, EventArgs eventArgs)
        {
            ShowNotificationReceivedWhileAppIsInactive();
        }

        void LifetimeOnDeactivated(object sender, EventArgs eventArgs)
        {
            UpdateUnreadCount();
        }

        /// <summary>
        /// The badge number is the count of due, unacknowledged events, with the ShowAllEvents
        /// setting passed through to the query.
        /// </summary>
        void UpdateUnreadCount()
        {
            var events = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents).Count();
            _notificationBadge.SetCount(events);
        }

        /// <summary>
        /// The three type checks are separate ifs, but each subclass derives directly from
        /// LocalNotification, so at most one matches. A plain LocalNotification matches none, yet
        /// it still triggers the reschedule and sync below.
        /// </summary>
        private void LifetimeOnNotificationArrived(object sender, MvxValueEventArgs<LocalNotification> args)
        {
            var localNotification = args.Value;
            var downloadNotification = localNotification as DownloadNotification;
            if (downloadNotification != null)
            {
                OnSyncronizeNotification();
            }

            var eventNotification = localNotification as EventNotification;
            if (eventNotification != null)
            {
                // The sound plays only when the alarm setting is on; the reminder screen opens
                // either way.
                if (_appSettings.AlarmEnabled)
                {
                    _notificationSound.Play();
                }
                ShowNotificationByEventId(eventNotification.EventId);
            }

            var messageNotification = localNotification as MessageNotification;
            if (messageNotification != null)
            {
                if (_appSettings.AlarmEnabled)
                {
                    _notificationSound.Play();
                }
                ShowMessageDialogByMessageId(messageNotification.MessageId);
            }
            // Runs for every notification type, rebuilding the pending event alarms after one has
            // fired.
            _notificationScheduler.SetupNextBatchOfEventNotification();

            if (_syncDataService.CanSyncData())
            {
                _syncDataService.SyncData();
            }
        }

        void ShowNotificationReceivedWhileAppIsInactive()
        {
            Mvx.Trace("AppDelegate.ShowNotificationReceivedWhileAppIsInactive()");

            var events = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents);
            ShowNotifications(events);
        }

        /// <summary>
        /// Stops the sound left by the previous alert before showing the next due event, if there
        /// is one.
        /// </summary>
        public void ShowNextNotification()
        {
            Mvx.Trace("AppDelegate.ShowNextNotification()");

            _notificationSound.Stop();

            var events = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents);
            ShowNotifications(events);
        }

        public void RemoveAllNotifications()
        {
            _notificationScheduler.RemoveAllNotifications();

            // The badge is set straight to zero rather than recounted from the repository.
            _notificationBadge.SetCount(0);
        }

        public void ClearAlarmSound()
        {
            _notificationSound.Stop();   
        }

        void ShowNotificationByEventId(int eventId)
        {
            Mvx.Trace("AppDelegate.ShowNotificationByEventId({0})", eventId);

            var events = _dbManager.GetEventById(eventId);
            ShowNotifications(events);
        }

        void ShowMessageDialogByMessageId(int messageId)
        {
            Mvx.Trace("AppDelegate.ShowMessageDialogByMessageId({0})", messageId);

            var messages = _dbManager.GetMessageById(messageId);
            ShowNotificationsForMessage(messages);
        }

        /// <summary>
        /// Shows only the event with the latest StartTime. For pending events starting at 09:00 and
        /// 10:30, the 10:30 one opens, is announced through the messenger, and the badge is
        /// recounted. An empty list does nothing.
        /// </summary>
        void ShowNotifications(List<Event> eventsWithPendingNotifications)
        {
            Mvx.Trace("AppDelegate.ShowNotifications() - eventsWithPendingNotifications.Count(): {0}",
                      eventsWithPendingNotifications.Count());

            if (eventsWithPendingNotifications.Any())
            {
                var orderedEvents = eventsWithPendingNotifications.OrderByDescending(e => e.StartTime);
                if (orderedEvents.Any())
                {
                    var mostRecentEvent = orderedEvents.First();
                    ShowViewModel<ReminderViewModel>(new { id = mostRecentEvent.Id});
                    _messenger.Publish(new ReminderNotificationMessage(this, mostRecentEvent.Id));
                    UpdateBadgeCount();
                }
            }
        }

        /// <summary>
        /// Unlike events, all messages are handled. One message presentation hint is sent, and
        /// every message in the list is marked acknowledged, newest sent first.
        /// </summary>
        void ShowNotificationsForMessage(List<Message> messagesWithPendingNotifications)
        {
            Mvx.Trace("AppDelegate.ShowNotifications() - messagesWithPendingNotifications.Count(): {0}",
                messagesWithPendingNotifications.Count());

            if (messagesWithPendingNotifications.Any())
            {
                var orderedMessages = messagesWithPendingNotifications.OrderByDescending(e => e.Senttime);
                if (orderedMessages.Any())
                {
                    ChangePresentation(new ShowMessageHint());

                    foreach (var message in orderedMessages)
                    {
                        _dbManager.MarkMessageNotificationAsAcknowledged(message);
                    }
                    UpdateBadgeCount();
                }
            }

            // Runs even when the list is empty, so the event alarm batch is rebuilt on every
            // message dialog.
            _notificationScheduler.SetupNextBatchOfEventNotification();
        }

        void UpdateBadgeCount()
        {
            var events = _dbManager.GetEventsWhichAreDueAndNotAcknowledgedOrDone(_appSettings.ShowAllEvents).Count();
            _notificationBadge.SetCount(events); 
        }

        /// <summary>
        /// When offline, the refresh is postponed by scheduling another download notification
        /// instead of publishing. When online, a RefreshNeededMessage with true goes out for
        /// subscribers.
        /// </summary>
        void OnSyncronizeNotification()
        {  
            if (!_reachabilityEx.HasInternetConnection)
            {
                _notificationScheduler.ScheduleSyncronizeNotification();
                return;
            }

            _messenger.Publish(new RefreshNeededMessage(this, true));
        }
    }
}
