/*
 * Keeps the event list, messages and audio-file flag of a view in step with the local database and
 * the calendar server. ReloadData either reloads from the database or, when forced or stale, takes
 * the remote path: it sends usage stats, syncs other data, checks server info and app updates, and
 * uploads local changes with the last server sync time. On success the uploaded rows are marked
 * clean, the downloaded calendar is stored, notifications are rescheduled and the database is read
 * again, while audio files sync on a background task. On failure the user is asked to retry or
 * reset, or the app silently reauthenticates. IsLoading guards against overlapping reloads and is
 * cleared by the local reload, by the failure path or by a 30-second timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Messages;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Model.EarlyDetection;
using Newtonsoft.Json;

namespace ObvaTec.Common.ViewModels
{
    public class SyncViewModel : BaseViewModel
    {
        protected IEventRepository _dbManager;
        protected ICalendarService _calendarService;
        protected IAppSettings _appSettings;
        protected IClock _clock;
        protected INotificationScheduler _notificationScheduler;
        private readonly INotificationDisplayer _notificationDisplayer;
        protected IDisposable _subscriptionRefresh;
        protected IAudioStoreService _audioStoreService;
        private readonly ICOPDPersistence _copdPersistence;
        protected readonly ISyncDataService _syncDataService;
        private readonly IUpdateServiceApp _updateServiceApp;
        private readonly IImageService _imageService;
        private readonly IMvxMessenger _messenger;
        private readonly IServerService _serverService;
        /// <summary>
        /// A calendar failure within 25 seconds of the last successful authentication shows the
        /// user a choice; later failures reauthenticate silently.
        /// </summary>
        private static readonly TimeSpan ServerUnknownFailureThreshold = TimeSpan.FromSeconds(25);
        public IProgressInteraction ProgressInteraction
        {
            get
            {
                return _progressInteraction;
            }
        }

        /// <summary>
        /// CheckUpdate reports download and install progress through this object, which views see
        /// as ProgressInteraction.
        /// </summary>
        protected readonly ProgressInteraction _progressInteraction = new ProgressInteraction();
        /// <summary>
        /// The update, image and server services are resolved as Mvx singletons rather than
        /// injected, so they must be registered before this view model is built.
        /// </summary>
        public SyncViewModel(IEventRepository dbManager, ICalendarService calendarService, IAppSettings appSettings, IClock clock, INotificationScheduler notificationScheduler, INotificationDisplayer notificationDisplayer, IMvxReachability reachability, IMvxMessenger messenger, ICareSamlLoginFactory careSamlLoginFactory, ICOPDPersistence copdPersistence, IAudioStoreService audioStoreService, ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _dbManager = dbManager;
            _calendarService = calendarService;
            _appSettings = appSettings;
            _clock = clock;
            _audioStoreService = audioStoreService;
            _notificationScheduler = notificationScheduler;
            _notificationDisplayer = notificationDisplayer;
            _copdPersistence = copdPersistence;
            _syncDataService = syncDataService;
            _updateServiceApp = Mvx.GetSingleton<IUpdateServiceApp>();
            _imageService = Mvx.GetSingleton<IImageService>();           
            _serverService = Mvx.GetSingleton<IServerService>();            
            _messenger = messenger;
        }


        DateTime _lastUpdated;

        public DateTime LastUpdated
        {
            get { return _lastUpdated; }
            set
            {
                _lastUpdated = value;
                RaisePropertyChanged(() => LastUpdated);
            }
        }

        bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);

                // Each assignment of true starts its own 30-second timer that sets IsLoading back
                // to false. A remote reload whose callback never arrives therefore cannot block
                // ReloadData for good.
                if (value == true)
                {
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// The timer waits 30000 ms with a period of -1, and its callback only clears IsLoading.
        /// The timer object is not kept, so it cannot be cancelled.
        /// </summary>
        void StartTimer()
        {
            var timer = new ObvaTec.Common.Utils.Timer((obj) =>
            {
                IsLoading = false;
            }, new object(), (int)TimeSpan.FromSeconds(30).TotalMilliseconds, -1);
        }

        List<Event> _events;

        public List<Event> Events
        {
            get { return _events; }
            set
            {
                _events = value;
                RaisePropertyChanged(() => Events);
            }
        }

        bool _hasAudioFiles;

        public bool HasAudioFiles
        {
            get { return _hasAudioFiles; }
            set
            {
                _hasAudioFiles = value;
                RaisePropertyChanged(() => HasAudioFiles);
            }
        }

        /// <summary>
        /// Returns false and raises an error only when both SyncUrl and DomainUrl are empty.
        /// Otherwise a missing SyncUrl is built by appending the path to DomainUrl, so a DomainUrl
        /// of "x/" gives "x/calendar/sync/getChanges". DomainUrl must therefore end with a
        /// separator.
        /// </summary>
        bool ValidateIcalUrl()
        {
            if (string.IsNullOrEmpty(_appSettings.SyncUrl))
            {
                if (string.IsNullOrEmpty(_appSettings.DomainUrl))
                {
                    RaiseError("", "User is not correctly configured".Local());
                    return false;
                }
                else
                {
                    _appSettings.SyncUrl = _appSettings.DomainUrl + "calendar/sync/getChanges";
                }
            }
            return true;
        }

        /// <summary>
        /// Optional hook run by UpdateAvailableAudioFiles after the stored audio list has been
        /// replaced.
        /// </summary>
        Action _audioFileUpdate;
        protected Action AudioFileUpdate
        {
            get { return _audioFileUpdate; }
            set { _audioFileUpdate = value; }
        }

        /// <summary>
        /// The server is contacted when the caller forces it, when more than 10 minutes have passed
        /// since LastUpdated, or when the scheduled download time has passed. Example: LastUpdated
        /// 09:00 and now 09:11 gives 11 minutes, so the reload is remote. On the first call
        /// LastUpdated is still DateTime.MinValue, so the reload is always remote.
        /// </summary>
        public void ReloadData(bool forceRemoteReload = false)
        {
            if (IsLoading)
            {
                return;
            }

            if (!ValidateIcalUrl())
            {
                return;
            }

            // Set before branching so that further calls return early until a path clears it
            // again, through the local reload, the failure callback or the timer.
            IsLoading = true;

            Mvx.Trace(@"ScheduledDownloadTime:{0}, Now: {1}", _appSettings.NextScheduledIcalDownloadDateTime, _clock.Now);

            if (new TimeSpan(_clock.Now.Ticks - LastUpdated.Ticks).TotalMinutes > 10)
            {
                forceRemoteReload = true;
            }

            if (_appSettings.NextScheduledIcalDownloadDateTime < _clock.Now)
            {
                forceRemoteReload = true;
            }

            if (forceRemoteReload)
            {
                ReloadFromRemoteServer();
                return;
            }

            ReloadFromLocalDatabase();
        }

        void ReloadFromRemoteServer()
        {
            SendMobileStats();

            // Without reachability the cached data is shown instead, and that reload also clears
            // IsLoading.
            if (!CheckReachability(_appSettings.DomainUrl))
            {
                ReloadFromLocalDatabase();
                return;
            }

            // Captured before the upload. The same change set is later passed to
            // MarkUploadedDataClean, so the rows marked clean are the ones that were sent.
            var localChanges = GetLocalChanges();

            if (_syncDataService.CanSyncData())
            {
                _syncDataService.SyncData();
            }

            SyncServerInfo();

            CheckUpdate();

            // ServerSyncTime is the string saved from the previous successful download. It is
            // empty after ResetDatabase, which asks the server for a full change set.
            var uploadData = new MobileDataChangeSet
            {
                Data = localChanges,
                ServerSyncTime = _appSettings.ServerLastSyncDateTimeString
            };

            _calendarService.GetCalendar(_appSettings.SyncUrl, uploadData, (dataSyncronizationCallSucceded, calendarData) =>
            {
                Mvx.Trace("Calendar callback of " + dataSyncronizationCallSucceded.ToString());

                // Success needs both a true flag and non-null data; any other combination goes to
                // the failure branch.
                if (dataSyncronizationCallSucceded && calendarData != null)
                {
                    CheckForAudioFilesAndCompleteDownload(uploadData, calendarData);
                }
                else
                {
                    InvokeOnMainThread(() =>
                    {
                        Mvx.Trace("Firing call failed");
                        IsLoading = false;
                        // Example: a failure 10 seconds after authentication is under 25 seconds,
                        // so a dialog appears. One action reauthenticates and reloads; the other
                        // clears alerts, domain settings, the database and the COPD record. A
                        // failure at 40 seconds skips the dialog and reauthenticates.
                        if (TimeSinceLastSuccessfulAuth < ServerUnknownFailureThreshold)
                        {
                            RaiseError("", "NotHaveAccessToCalendar".Local(), () =>
                            {
                                ReauthenticateAndTryReloadAgain();
                            }, () =>
                            {
                                ClearAllAlerts();
                                ClearDomainInfo();
                                ResetAppToStart();
                                _copdPersistence.COPDRecord = new COPDRecord();
                            });
                        }
                        else
                        {
                            ReauthenticateAndTryReloadAgain();
                        }
                    });
                }
            });
            // This request is issued outside the calendar callback, so it does not depend on the
            // calendar result.
            var lInfoUser = _appSettings.DomainUrl + "site/LoggedInUser";
            // The user-info fetch runs only when a service is registered.
            if (Mvx.CanResolve<ILoggedInUserService>())
            {
                Mvx.Resolve<ILoggedInUserService>().GetInformation(lInfoUser, (succes, callback) =>
                 {
                     if (succes)
                     {
                         _appSettings.ModulesAvailable = callback.App.MobileEnabledModules;
                         _appSettings.UserName = callback.User.Username;
                         _appSettings.IsAdmin = callback.User.IsAdmin;
                         _appSettings.UserId = callback.User.Id;
                         // Both the websockets flag and the video-call flag are set from whether
                         // "websockets" appears among the enabled modules.
                         _appSettings.WebSocketsEnabled = callback.App.MobileEnabledModules.Contains("websockets");
                         _appSettings.VideoCallEnable = callback.App.MobileEnabledModules.Contains("websockets");
                         _appSettings.DomainSet = true;
                         // The TimeSpan arguments are days, hours, minutes and seconds, so the
                         // server value counts minutes: 15 gives a 15-minute interval.
                         _appSettings.MobileRefreshInterval = new TimeSpan(0, 0, callback.App.MobileRefreshInterval, 0);
                         _appSettings.MobileDefaultModule = callback.App.MobileDefaultModule;
                         _appSettings.FullName = callback.User.UserFullName;
                         _appSettings.DisableMedicine = callback.App.CsDisableMedicine;
                         // A Sex value of 0 maps to "male" and every other value to "female".
                         _appSettings.UserSex = (int)callback.Sex == 0 ? "male" : "female";
                         _appSettings.AudioIncomingMessage = true;

                         _appSettings.BackupVideoCallSetting();

                         UserBaseline baseLine = callback.BaseLine.Optional().CSData.Optional();
                        _dbManager.InsertUserData(baseLine);
                         // The downloaded tree is ignored here; only errors are reported to the
                         // insights service.
                         _syncDataService.GetDecisionTree((tree) =>
                         {
                             // do nothing
                         }, (error) =>
                         {
                             Mvx.GetSingleton<IInsightsService>().ReportError(new Exception(error));
                         });
                     }
                 });
            }
        }

        /// <summary>
        /// MobileAppStatsLastSyncTime holds ticks, and 0 means stats were never sent. Stats are
        /// sent when 0 or when more than 24 hours have passed. Example: last sent at 10:00 and now
        /// 09:00 the next day means 10:00 is not before now, so nothing is sent. Only a success
        /// stores the time, so a failed send is retried on the next remote reload.
        /// </summary>
        private void SendMobileStats()
        {
            var lastTimeSent = new DateTime(AppSettings.MobileAppStatsLastSyncTime);
            var tomorrow = lastTimeSent.AddHours(24);
            if (AppSettings.MobileAppStatsLastSyncTime == 0 || tomorrow < _clock.Now)
            {
                var stats = Mvx.GetSingleton<IApplicationGeneralServices>().GetMobileStats();
                var urlStats = AppSettings.DomainUrl + "site/InsertMobileAppVersion";
                var serviceStats = new StatsService();
                serviceStats.RegisterMainStats(urlStats, stats, (success, result) =>
                {
                    if (success)
                    {
                        Mvx.Trace("Mobile stats sended correctly");
                        AppSettings.MobileAppStatsLastSyncTime = _clock.Now.Ticks;
                    }
                    else
                    {
                        Mvx.GetSingleton<IInsightsService>().ReportError(new System.Net.WebException(string.Format("Error in SendMobileStats {0}", result.Message)));
                    }
                });
            }
        }

        /// <summary>
        /// Sets OldVersionWhatCitizenCanDo to false when the server revision was committed after a
        /// fixed cutoff date, and to true when it was committed on or before it.
        /// </summary>
        void SyncServerInfo()
        {
            _serverService.GetServerInfo((SetInfo) =>
            {
                var versionInfo = DateTime.ParseExact("25/05/2016", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                if (SetInfo.RevisionCommitTime > versionInfo)
                {
                    _appSettings.OldVersionWhatCitizenCanDo = false;
                }
                else
                {
                    _appSettings.OldVersionWhatCitizenCanDo = true;
                }
            });
        }
        /// <summary>
        /// Only an update code of 1 prompts the user; other codes are ignored. During DoUpdate,
        /// percentages of 100 or more show the install label and lower values the download label.
        /// The dialog's other action does the same full reset as the calendar failure path.
        /// </summary>
        void CheckUpdate()
        {
            _updateServiceApp.CheckUpdate((codeUpdate, versionCode) =>
            {
                if (codeUpdate == 1)
                {
                    InvokeOnMainThread(() =>
                    {
                        RaiseError("", "UpdateNotification".Local(), () =>
                        {
                            _updateServiceApp.DoUpdate(versionCode, (percentage) =>
                            {
                                if (percentage >= 100)
                                {
                                    _progressInteraction.Raise("install_version".Local(), false, percentage, null);
                                }
                                else
                                {
                                    _progressInteraction.Raise("download_version".Local(), false, percentage, null);
                                }
                            }, () =>
                            {
                                // Failed update.
                            });
                        }, () =>
                        {
                            ClearAllAlerts();
                            ClearDomainInfo();
                            ResetAppToStart();
                            _copdPersistence.COPDRecord = new ObvaTec.Common.Model.COPDRecord();
                        });
                    });
                }
            });
        }


        void ClearAllAlerts()
        {
            _notificationScheduler.RemoveAllNotifications();
        }

        /// <summary>
        /// Clears the stored credentials and domain, marks the domain as unset, wipes the database
        /// and removes displayed notifications. Scheduled notifications are removed separately by
        /// ClearAllAlerts.
        /// </summary>
        void ClearDomainInfo()
        {
            _appSettings.DomainName = string.Empty;
            _appSettings.Password = string.Empty;
            _appSettings.UserName = string.Empty;
            _appSettings.DomainUrl = string.Empty;
            _appSettings.DomainSet = false;
            ResetDatabase();
            _notificationDisplayer.RemoveAllNotifications();
        }

        void ResetDatabase()
        {
            _dbManager.ResetDatabase();

            // Resetting both sync markers makes the next upload start without a server sync time.
            _appSettings.MobileClientLastSyncDateTime = DateTime.MinValue;
            _appSettings.ServerLastSyncDateTimeString = string.Empty;
        }

        /// <summary>
        /// Saving is posted to the main thread, and audio sync runs on a separate task. Both its
        /// success and error callbacks refresh the stored audio list, so the database reflects
        /// whatever files are available either way.
        /// </summary>
        void CheckForAudioFilesAndCompleteDownload(MobileDataChangeSet uploadData, CalendarData calendarData)
        {
            CompleteDownload(uploadData, calendarData);
            Task.Factory.StartNew(() =>
            {
                _audioStoreService.Synchronise(AppSettings.DomainUrl, calendarData.AnxietyFiles,
                     () =>
                     {
                         UpdateAvailableAudioFiles(calendarData);
                     },
                    (error) =>
                    {
                        UpdateAvailableAudioFiles(calendarData);
                    });
            });
        }

        /// <summary>
        /// Uploaded rows are marked clean before the server data is written. Notifications are
        /// scheduled only after the new data is stored. The final local reload clears IsLoading and
        /// updates the bound properties before OnReloadData fires.
        /// </summary>
        void CompleteDownload(MobileDataChangeSet uploadData, CalendarData calendarData)
        {
            InvokeOnMainThread(() =>
            {
                MarkUploadedDataClean(uploadData);
                SaveServerLastSyncDateTimeForNextSync(calendarData);
                SaveCalendarToLocalDatabase(calendarData);
                SaveMessageToLocalDatabase(calendarData);
                SaveCustomMeasurements(calendarData);

                _notificationScheduler.ScheduleSyncronizeNotification();
                _notificationScheduler.SetupNextBatchOfEventNotification();
                _notificationScheduler.SetupNewMessagesNotification();

                // Load the newly downloaded data in memory
                ReloadFromLocalDatabase();

                RaiseReloadData();
            });

        }

        /// <summary>
        /// The event is static, so its handlers receive reloads from every instance, with the
        /// raising view model as sender.
        /// </summary>
        public static event EventHandler OnReloadData;

        void RaiseReloadData()
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = OnReloadData;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        void UpdateAvailableAudioFiles(CalendarData calendarData)
        {
            // Null AnxietyFiles is treated as an empty list, so ReplaceAudioFileDescriptions
            // receives whatever Available returns for no remote files.
            var remoteAudioFiles = calendarData.AnxietyFiles ?? new List<AudioFileDescription>();
            var availableAudioFiles = _audioStoreService.Available(remoteAudioFiles);
            _dbManager.ReplaceAudioFileDescriptions(availableAudioFiles);
            if (_audioFileUpdate != null)
            {
                _audioFileUpdate();
            }
        }

        /// <summary>
        /// On success the reload is forced to the server; on authentication failure nothing further
        /// happens. The failure branch has already cleared IsLoading, so the forced reload is not
        /// blocked by the guard.
        /// </summary>
        void ReauthenticateAndTryReloadAgain()
        {
            AuthenticateAndThen(() =>
            {
                ReloadData(true);
            }, (network) =>
            {
                // Nothing
            });
        }

        MobileDataChanges GetLocalChanges()
        {
            var eventUpdates = _dbManager.GetEventsChangedSinceLastSync();
            var todoListUpdates = _dbManager.GetTodoListItemChanges();

            var payload = new MobileDataChanges
            {
                Events = eventUpdates,
                TodoListItems = todoListUpdates
            };

            return payload;
        }

        void MarkUploadedDataClean(MobileDataChangeSet updateData)
        {
            // Mark events as clean
            foreach (var localEvent in updateData.Data.Events)
            {
                _dbManager.MarkEventClean(localEvent);
            }

            foreach (var todolistItem in updateData.Data.TodoListItems)
            {
                _dbManager.MarkTodolistItemClean(todolistItem);
            }

            _dbManager.CommitTransaction<Event>();
            _dbManager.CommitTransaction<TodoList>();
        }

        void SaveServerLastSyncDateTimeForNextSync(CalendarData calendarData)
        {
            // A null or empty server time leaves the previous value, so the next upload reuses the
            // older sync point.
            if (!string.IsNullOrEmpty(calendarData.ServerLastSyncDateTime))
            {
                _appSettings.ServerLastSyncDateTimeString = calendarData.ServerLastSyncDateTime;
            }
        }

        /// <summary>
        /// Deleted events are removed by building Event objects that carry only the Id. UpdateDate
        /// and MobileClientLastSyncDateTime get the same clock value, which the following local
        /// reload copies into LastUpdated and so restarts the 10-minute check. DateTime.Now is used
        /// only to trace the elapsed time.
        /// </summary>
        void SaveCalendarToLocalDatabase(CalendarData calendarData)
        {
            var events = calendarData.Events;

            var t1 = DateTime.Now;

            _dbManager.InsertEvents(events);
            _dbManager.RemoveEvents(calendarData.DeletedEvents.Select(x => new Event { Id = x }).ToList());
            _dbManager.InsertEventsTodoList(calendarData.EventToDoLists);
            _dbManager.InsertTodoLists(calendarData.TodoLists);
            _dbManager.InsertTodoListItems(calendarData.TodoListItems);
            _dbManager.InsertMessages(calendarData.Messages);
            _appSettings.UpdateDate = _clock.Now;
            _appSettings.MobileClientLastSyncDateTime = _appSettings.UpdateDate;

            var t2 = DateTime.Now;
            Mvx.Trace("MainView.SaveCalendarToLocalDatabase() time:{0}", (t2 - t1).TotalMilliseconds);
        }

        /// <summary>
        /// Only writes a trace; messages are already stored by SaveCalendarToLocalDatabase.
        /// </summary>
        void SaveMessageToLocalDatabase(CalendarData calendarData)
        {
            Mvx.Trace("MainView.SaveMessageToLocalDatabase()");
        }

        /// <summary>
        /// Publishes the measurement modules, stores them as JSON in settings, and sends the image
        /// service a map of icons. The map is keyed by measurement Id and by step Name; steps that
        /// share a name give one entry, using the first step's icon.
        /// </summary>
        private void SaveCustomMeasurements(CalendarData calendarData)
        {
            var measurements = calendarData.Measurements;
            _messenger.Publish<NewCustomMeasurementModulesMessage>(new NewCustomMeasurementModulesMessage(this, measurements));
            _appSettings.CustomMeasurements = JsonConvert.SerializeObject(measurements);

            var parsedImages = new Dictionary<string, string>();
            parsedImages.AddRange(measurements.Select(x => new { x.Id, x.Icon }).ToDictionary(x => x.Id, x => x.Icon));
            parsedImages.AddRange(measurements.SelectMany(x => x.Steps.Select(y => new { y.Name, y.Icon })).GroupBy(x => x.Name).ToDictionary(x => x.Key, x => x.First().Icon));
            _imageService.GetUsedDefinedImages(parsedImages);
        }

        /// <summary>
        /// Also called directly and at the end of every successful download. Events are filtered by
        /// the ShowAllEvents setting, and Messages keeps the 20 most recent by Senttime. IsLoading
        /// is cleared last, after all properties are set.
        /// </summary>
        public void ReloadFromLocalDatabase()
        {
            var t1 = DateTime.Now;


            LastUpdated = _appSettings.UpdateDate;

            Mvx.Trace("\t\t\tReload the updated events ...");

            Events = _dbManager.GetEventsWhichAreNotDoneFromNow(_appSettings.ShowAllEvents);
            HasAudioFiles = _dbManager.GetAudioFileDescriptions().Any();
            var t2 = DateTime.Now;
            Mvx.Trace("MainView.LoadEvents() time:{0}", (t2 - t1).TotalMilliseconds);

            Messages = _dbManager.GetAllMessages().OrderByDescending(x => x.Senttime).Take(20).ToList();

            _appSettings.MessagesUnnotified = _dbManager.GetMessageNotNotified();

            IsLoading = false;
        }

        /// <summary>
        /// ForceDownload only adds to the automatic conditions; an in-progress load still makes the
        /// call return at once.
        /// </summary>
        protected void OnRefreshNeeded(RefreshNeededMessage message)
        {
            ReloadData(message.ForceDownload);
        }

        /// <summary>
        /// A new command is built on each get. Resuming never forces the server, so a remote sync
        /// happens only after 10 minutes or once the scheduled download time has passed.
        /// </summary>
        public override IMvxCommand CommandOnResume
        {
            get
            {
                return new MvxCommand(() =>
                    {

                        ReloadData(false);
                    });
            }
        }
    }
}
