/*
 * Backs the settings screen, reading and writing preferences through IAppSettings. It reschedules
 * notifications when the alarm, event-visibility or update-interval settings change. After a
 * confirmation, ResetCommand stops video signalling, removes scheduled notifications, unregisters
 * push, wipes settings, storage and database, and returns the app to its start. With reset true,
 * the domain and language survive and ResetUser is set. CommandSendLogReport collects the log and
 * flags, asks for a user comment through a detail interaction and posts the report, toggling
 * IsSubmitting around the exchange.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Detail;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Common.Services.COPD;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using System.Threading.Tasks;
namespace ObvaTec.Common.ViewModels
{
	public class SettingsViewModel: BaseViewModel
	{
		private readonly IAppSettings _appSettings;
        private readonly IEventRepository _dbManager;
        private readonly INotificationDisplayer _notificationDisplayer;
        private readonly IBluetoothDeviceFinder _bluetooth;
		private readonly INotificationScheduler _notificationScheduler;
		private readonly ICOPDPersistence _copdPersistence;
        private readonly IStorage _storage;
        private readonly ILoggingService _loggingService;
        private readonly ISyncDataService _syncDataService;
        private readonly IApplicationService _applicationService;
		/// <summary>
		/// Stays null when no Bluetooth finder factory is passed in or when the factory creates no
		/// finder.
		/// </summary>
		private List<IBluetoothDevice> _devices;

        private ConfirmInteraction _confirm = new ConfirmInteraction();

        private DetailInteraction _detailInteraction = new DetailInteraction();

	    public SettingsViewModel(IAppSettings appSettings, 
	        IEventRepository dbManager, 
	        INotificationScheduler notificationScheduler, 
			IMvxReachability reachability,
	        ILanguageControl languageControl,
            ICareSamlLoginFactory careSamlLoginFactory,
	        INotificationDisplayer notificationDisplayer,
            ICOPDPersistence copdPersistence,
            IStorage storage,
            ISyncDataService syncDataService,
            IBluetoothDeviceFinderFactory bluetooth = null)
			: base(reachability, careSamlLoginFactory, appSettings)
		{
			_appSettings = appSettings;
			_dbManager = dbManager;
			_notificationScheduler = notificationScheduler;
            _notificationDisplayer = notificationDisplayer;
            _storage = storage;
            // The logging and application services come from the IoC container rather than the
            // constructor, so they must be registered as singletons before this view model is
            // built.
            _loggingService = Mvx.GetSingleton<ILoggingService>();
            _syncDataService = syncDataService;
            _copdPersistence = copdPersistence;
            _applicationService = Mvx.GetSingleton<IApplicationService>();
            if (bluetooth != null)
			{
                _bluetooth = bluetooth.CreateFinder();
                if (_bluetooth != null)
				{
                    _devices = _bluetooth.Devices;
				}
			}
		}

		public List<IBluetoothDevice> Devices
		{
            get { return _devices; }
            set
            {
                _devices = value;
                RaisePropertyChanged(() => Devices);
            }
		}

		public override string Title {
			get {
                return "Settings".Local();
			}
		}

		/// <summary>
		/// An unchanged value returns early. A change is stored and the scheduler rebuilds its next
		/// batch so that alarms follow the new setting.
		/// </summary>
		public bool IsAlarmEnabled
		{
			get { return _appSettings.AlarmEnabled; }
			set {
				if (IsAlarmEnabled == value)
                    return;
                _appSettings.AlarmEnabled = value;
                _notificationScheduler.SetupNextBatchOfEventNotification();
            }
		}

        /// <summary>
        /// Follows the same pattern as IsAlarmEnabled: only a real change triggers rescheduling.
        /// </summary>
        public bool ShowAllEvents
        {
            get { return _appSettings.ShowAllEvents; }
            set {
                if (value == ShowAllEvents)
                    return;
                _appSettings.ShowAllEvents = value;
				_notificationScheduler.SetupNextBatchOfEventNotification();
            }
        }

        public bool AudioIncomingMessage
        {
            get { return _appSettings.AudioIncomingMessage; }
            set {
                if (value != AudioIncomingMessage)
                    _appSettings.AudioIncomingMessage = value;
            }
        }

        public bool AllowDraftDecissionTree
        {
            get { return _appSettings.AllowDraftDecissionTree; }
            set {
                if (value != AllowDraftDecissionTree)
                    _appSettings.AllowDraftDecissionTree = value;
            }
        }

        public string VersionSource
        {
            get { return _applicationService.GetCodeVersion(); }
        }

        public IMvxCommand CloseCommand
        {
            get { return new MvxCommand(() => Close(this)); }
        }
		
		public IConfirmInteraction Confirm
		{
			get { return _confirm; }
		}

        public IDetailInteraction Detail
        {
            get { return _detailInteraction; }
        }

		/// <summary>
		/// The bool parameter chooses the confirmation text and, in ClearDomainInfo, whether the
		/// domain and language are kept. Nothing below runs unless the user confirms.
		/// </summary>
		public IMvxCommand ResetCommand
		{
			get {
                return new MvxCommand<bool>((reset) =>
				{
				    string message = "AreYouSure";
                    if (reset)
                        message = "AreYouSureReset";

					              _confirm.Raise("app_name".Local(), 
					                             message.Local(),  () =>
					{
						InvokeOnMainThread(() => IsSubmitting = true);
						// Errors from stopping signalling are shown in a second confirm dialog.
						// The wipe below does not wait for this callback.
						Mvx.GetSingleton<IVideoMeetingApp>().StopSignalling((error)=>{
							_confirm.Raise ("Server error".Local (), error);
						});
						// Scheduled notifications are removed and settings wiped before
						// ResetAppToStart runs; the COPD record is then replaced with an empty
						// one.
						ClearAllAlerts ();
						ClearDomainInfo (reset);
						ResetAppToStart ();
					    _copdPersistence.COPDRecord = new COPDRecord();
					});
				});
			}
		}

        private void ClearAllAlerts()
        {
            _notificationScheduler.RemoveAllNotifications();
        }

        /// <summary>
        /// The result of the push unregistration is only traced, and the wipe continues without
        /// waiting for it.
        /// </summary>
        private void ClearDomainInfo(bool reset)
        {
			
            // The registration id is read before the wipe and written back after ResetDatabase, so
            // it survives both kinds of reset.
            var registrationId = Mvx.GetSingleton<IAppSettings>().RegistrationId;
			Mvx.Resolve<IPushService>().UnRegisterToServer(registrationId, 
				(Result) => {
					Cirrious.CrossCore.Mvx.Trace("Push service unregister correclty");
				}
				, (error) => {
					Cirrious.CrossCore.Mvx.Trace("Error unregister push service {0}", error);
				});
			
            // Domain name, URL and language are captured here so they can be restored when reset
            // is true.
            var domainName = _appSettings.DomainName;
            var domainUrl = _appSettings.DomainUrl;
            var language = _appSettings.Language;

            _appSettings.DomainName = string.Empty;
            _appSettings.DomainUrl = string.Empty;
            _appSettings.DomainSet = false;
            _appSettings.LanguageSet = false;
            _appSettings.Language = string.Empty;
            _appSettings.Password = string.Empty;
            _appSettings.UserName = string.Empty;
            _appSettings.CustomMeasurements = string.Empty;
            _appSettings.TreesXml = string.Empty;

		    _storage.CleanData();
			
            ResetDatabase();

            _appSettings.RegistrationId = registrationId;

            // A reset keeps the same server and language and sets ResetUser. Otherwise those
            // settings stay empty.
            if (reset)
            {
                _appSettings.DomainName = domainName;
                _appSettings.DomainUrl = domainUrl;
                _appSettings.DomainSet = true;
                _appSettings.LanguageSet = true;
                _appSettings.Language = language;
                _appSettings.ResetUser = true;
            }
            
            // Cookies are cleared in both cases. Device notifications are removed on a background
            // task, and the method does not wait for it.
            _appSettings.CookieHeader = string.Empty;
            _applicationService.RemoveCookies();
            Task.Factory.StartNew(()=>_notificationDisplayer.RemoveAllNotifications());
		}

        /// <summary>
        /// Clears the database and both last-sync markers together.
        /// </summary>
        private void ResetDatabase()
        {

			_dbManager.ResetDatabase ();
            _appSettings.MobileClientLastSyncDateTime = DateTime.MinValue;
			_appSettings.ServerLastSyncDateTimeString = string.Empty;
		}

		/// <summary>
		/// Unlike the boolean settings, a change here raises PropertyChanged and reschedules the
		/// synchronisation notification rather than the event batch.
		/// </summary>
		public TimeSpan UpdateInterval
		{
			get { return _appSettings.UpdateInterval; }
			set 
			{
				if (value == UpdateInterval) {
					return;
				}
				_appSettings.UpdateInterval = value;
				RaisePropertyChanged (()=>UpdateInterval);
				_notificationScheduler.ScheduleSyncronizeNotification ();
			}
		}

		public TimeSpan MobileRefreshInterval
		{
			get { return _appSettings.MobileRefreshInterval; }
		}

		public string LastUpdated
		{
			get {
				return _appSettings.UpdateDate.ToString();
			}
		}

		public string UserName
		{
			get {
				return _appSettings.FullName;
			}
		}

		public string ServerName
		{
			get {
				return _appSettings.DomainName;
			}
		}

		public DateTime LastUpdatedDate
		{
			get {
				return _appSettings.UpdateDate;
			}
		}

        /// <summary>
        /// Each collapse command opens the detail view for one settings section through GotoDetail.
        /// </summary>
        public ICommand CommandCollapseCalendar
        {
            get {
                return new MvxCommand( ()=>{
                     GotoDetail(SETTINGS_VIEWTYPE.CALENDAR_SETTING);
                });
            }
        }

         public ICommand CommandCollapseMessage
        {
            get {
                return new MvxCommand( ()=>{
                     GotoDetail(SETTINGS_VIEWTYPE.MESSAGE_SETTING);
                });
            }
        }

        public ICommand CommandCollapseDecisionTree
        {
            get {
                return new MvxCommand( ()=>{
                     GotoDetail(SETTINGS_VIEWTYPE.DECISIONTREE_SETTING);
                });
            }
        }

        public ICommand CommandCollapseBT
        {
            get {
                return new MvxCommand( ()=>{
                     GotoDetail(SETTINGS_VIEWTYPE.BLUETOOTH_SETTING);
                });
            }
        }

        /// <summary>
        /// IsSubmitting is set before the prompt and cleared on cancel, on an empty comment, or
        /// when PostReport calls back. Logs and flags are read before the prompt, so the report
        /// holds their state at the moment of the tap.
        /// </summary>
        public ICommand CommandSendLogReport
        {
          get {
                return new MvxCommand(()=>{
                    InvokeOnMainThread(()=> IsSubmitting = true);
                    string logs = _loggingService.ReadLog();
                    string flags = PrepareFlags(_loggingService.ReadFlags());

                    _detailInteraction.Raise("Describe error".Local(), 
                                    "Ok".Local(), 
                                    "Cancel".Local(),
                        (userComment) => {
                        if (!string.IsNullOrEmpty(userComment))
                        {
                            _syncDataService.PostReport(new LogReport(){Log= logs, Flags=flags, UserComment=userComment}, 
                                    (message)=> InvokeOnMainThread(()=>{
                                _errorInteraction.Raise(string.Empty, message);
                                _loggingService.CleanLog();
                                IsSubmitting = false;
                            })
                            );
                        }
                        else
                        {
                            _errorInteraction.Raise(string.Empty, "not_empty".Local());
                            InvokeOnMainThread(() => IsSubmitting = false);
                        }
                     },() => InvokeOnMainThread(() => IsSubmitting = false));
                });
            }
        }

        public ICommand CommandGoLicenseAgreement
        {
            get
            {
                // The URL is the domain URL followed directly by licenseAgreement.htm, with no
                // separator added.
                return new MvxCommand(()=> Mvx.GetSingleton<IWebCareService>().ShowWebPage(string.Format("{0}licenseAgreement.htm", Mvx.GetSingleton<IAppSettings>().DomainUrl), "LicenseAgreement".Local()));
            }
        }


        /// <summary>
        /// Writes one "key value" line per flag. For example, {"A": "1", "B": "2"} gives "A 1" and
        /// "B 2", each followed by Environment.NewLine. An empty dictionary gives an empty string.
        /// </summary>
        private string PrepareFlags(Dictionary<string, string> flags)
        {
            string output = string.Empty;
            foreach (var item in flags)
            {
                output += (item.Key +" "+ item.Value + Environment.NewLine);
            }
            return output;
        }

        /// <summary>
        /// The enum value travels to SettingsDetailViewModel as the navigation parameter viewId.
        /// </summary>
        private void GotoDetail(SETTINGS_VIEWTYPE ViewId)
        {
             ShowViewModel<SettingsDetailViewModel>( new { viewId = ViewId });
        }

	}
}
