namespace ObvaTec.Common.ViewModels
{
    using System;
    using System.Collections.Generic;
    using ObvaTec.BluetoothPlugin;
    using ObvaTec.Common.Interaction.Confirm;
    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Notifications;
    using ObvaTec.Common.Services.NetServices;
    using ObvaTec.Common.Services.Saml;
    using ObvaTec.Common.Services.Sound;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.Network.Reachability;
    using Cirrious.CrossCore;
    
    
    /// <summary>
    /// Settings detail view model.
    /// </summary>
    public class SettingsDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// The _app settings.
        /// </summary>
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// The _bluetooth.
        /// </summary>
        private readonly IBluetoothDeviceFinder _bluetooth;

        /// <summary>
        /// The _notification scheduler.
        /// </summary>
        private readonly INotificationScheduler _notificationScheduler;

        /// <summary>
        /// The _ringtone service.
        /// </summary>
        private readonly IRingtoneService _ringtoneService;

        /// <summary>
        /// The visibility calendar.
        /// </summary>
        private bool _calendarVisibility = false;

        /// <summary>
        /// The visibility messages.
        /// </summary>
        private bool _messagesVisibility = false;

        /// <summary>
        /// The "decision tree" visibility.
        /// </summary>
        private bool _decisionTreeVisibility = false;

        /// <summary>
        /// The BT visibility
        /// </summary>
        private bool _BTVisibility = false;

        private bool _syncVisibility = false;

        /// <summary>
        /// Gets or sets a value indicating whether the calendar visibility.
        /// </summary>
        /// <value>
        /// The visibility calendar.
        /// </value>
        public bool CalendarVisibility
        {
            get
            {
                return this._calendarVisibility;
            }

            set
            {
                this._calendarVisibility = value;
                this.RaisePropertyChanged(() => this.CalendarVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the messages visibility.
        /// </summary>
        /// <value>
        /// The visibility messages.
        /// </value>
        public bool MessagesVisibility
        {
            get
            {
                return this._messagesVisibility;
            }

            set
            {
                this._messagesVisibility = value;
                this.RaisePropertyChanged(() => this.MessagesVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the decision tree visibility.
        /// </summary>
        /// <value>The visibility decision tree.</value>
        public bool DecisionTreeVisibility
        {
            get
            {
                return this._decisionTreeVisibility;
            }

            set
            {
                this._decisionTreeVisibility = value;
                this.RaisePropertyChanged(() => this.DecisionTreeVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the BT visibility.
        /// </summary>
        /// <value>The visibility BT.</value>
        public bool BTVisibility
        {
            get
            {
                return this._BTVisibility;
            }

            set
            {
                this._BTVisibility = value;
                this.RaisePropertyChanged(() => this.BTVisibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sync visibility.
        /// </summary>
        /// <value>The visibility sync.</value>
        public bool SyncVisibility
        {
            get
            {
                return this._syncVisibility;
            }

            set
            {
                this._syncVisibility = value;
                this.RaisePropertyChanged(() => this.SyncVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the name of the calendar ringtone.
        /// </summary>
        /// <value>
        /// The name of the calendar ringtone.
        /// </value>
        public string CalendarRingtoneName
        {
            get
            {
                return string.IsNullOrEmpty(this._appSettings.CalendarSoundName) ? "SelectRingtone".Local() : this._appSettings.CalendarSoundName.Replace(".caf", string.Empty);
            }

            set
            {
                this._appSettings.CalendarSoundName = value;
                this.RaisePropertyChanged(() => this.CalendarRingtoneName);
            }
        }

        /// <summary>
        /// Gets or sets the name of the message ringtone.
        /// </summary>
        /// <value>
        /// The name of the message ringtone.
        /// </value>
        public string MessageRingtoneName
        {
            get
            {
                return string.IsNullOrEmpty(this._appSettings.MessageReceivedSoundName) ? "Nothing".Local() : this._appSettings.MessageReceivedSoundName.Replace(".caf", string.Empty);
            }

            set
            {
                this._appSettings.MessageReceivedSoundName = value;
                this.RaisePropertyChanged(() => this.MessageRingtoneName);
            }
        }

        /// <summary>
        /// Gets the confirm interaction.
        /// </summary>
        /// <value>The confirm interaction.</value>
        public IConfirmInteraction Confirm
        {
            get { return this._confirm; }
        }

        /// <summary>
        /// The _confirm.
        /// </summary>
        private ConfirmInteraction _confirm = new ConfirmInteraction();

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDetailViewModel"/> class.
        /// </summary>
        /// <param name="appSettings">The app settings.</param>
        /// <param name="notificationScheduler">Notification scheduler.</param>
        /// <param name="reachability">The reachability.</param>
        /// <param name="languageControl">The language control.</param>
        /// <param name="careSamlLoginFactory">Saml login factory..</param>
        /// <param name="syncDataService">Sycn data service.</param>
        /// <param name="bluetooth">Bluetooth service.</param>
        public SettingsDetailViewModel(IAppSettings appSettings, INotificationScheduler notificationScheduler, IMvxReachability reachability, ILanguageControl languageControl, ICareSamlLoginFactory careSamlLoginFactory, ISyncDataService syncDataService, IBluetoothDeviceFinderFactory bluetooth = null)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            this._appSettings = appSettings;
            this._notificationScheduler = notificationScheduler;
            this._ringtoneService = Mvx.GetSingleton<IRingtoneService>();
            if (bluetooth != null)
            {
                this._bluetooth = bluetooth.CreateFinder();
                if (this._bluetooth != null)
                {
                    this._devices = this._bluetooth.Devices;
                }
            }

            this.NoSyncData = syncDataService.GetDataNoSync();
        }

        /// <summary>
        /// Inits the specified view id.
        /// </summary>
        /// <param name="viewId">The view id.</param>
        public void Init(SETTINGS_VIEWTYPE viewId)
        {
            this.CalendarVisibility = false;
            this.MessagesVisibility = false;
            this.DecisionTreeVisibility = false;
            this.BTVisibility = false;
            this.SyncVisibility = false;
            switch (viewId)
            {
                case SETTINGS_VIEWTYPE.CALENDAR_SETTING:
                    this.CalendarVisibility = true;
                    break;
                case SETTINGS_VIEWTYPE.MESSAGE_SETTING:
                    this.MessagesVisibility = true;
                    break;
                case SETTINGS_VIEWTYPE.DECISIONTREE_SETTING:
                    this.DecisionTreeVisibility = true;
                    break;
                case SETTINGS_VIEWTYPE.BLUETOOTH_SETTING:
                    this.BTVisibility = true;
                    break;
                case SETTINGS_VIEWTYPE.SYNC_SETTING:
                    this.SyncVisibility = true;
                    break;
                default:
                    break;
            }
        }

        private List<IBluetoothDevice> _devices;

        /// <summary>
        /// Gets or sets the available devices.
        /// </summary>
        /// <value>The available devices.</value>
        public List<IBluetoothDevice> Devices
        {
            get
            {
                return this._devices;
            }

            set
            {
                this._devices = value;
                this.RaisePropertyChanged(() => this.Devices);
            }
        }

        private List<ISyncModel> _noSyncData;

        public List<ISyncModel> NoSyncData
        {
            get { return this._noSyncData; }
            set 
            {
                this._noSyncData = value;
                this.RaisePropertyChanged(() => this.NoSyncData);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is alarm enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is alarm enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlarmEnabled
        {
            get 
            { 
                return this._appSettings.AlarmEnabled; 
            } 

            set 
            {
                if (this.IsAlarmEnabled != value)
                {
                    this._appSettings.AlarmEnabled = value;
                    #pragma warning disable 4014
                    this._notificationScheduler.SetupNextBatchOfEventNotification();
                    #pragma warning restore 4014
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show all events.
        /// </summary>
        /// <value>
        /// <c>true</c> if show all events; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAllEvents
        {
            get 
            { 
                return this._appSettings.ShowAllEvents; 
            } 

            set 
            { 
                if (value != this.ShowAllEvents)
                {
                    this._appSettings.ShowAllEvents = value;
                    #pragma warning disable 4014
                    this._notificationScheduler.SetupNextBatchOfEventNotification();
                    #pragma warning restore 4014
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [audio incoming message].
        /// </summary>
        /// <value>
        /// <c>true</c> if [audio incoming message]; otherwise, <c>false</c>.
        /// </value>
        public bool AudioIncomingMessage
        {
            get { return this._appSettings.AudioIncomingMessage; }
            set 
            { 
                if (value != this.AudioIncomingMessage)
                {
                    this._appSettings.AudioIncomingMessage = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow draft decission tree].
        /// </summary>
        /// <value><c>true</c> if [allow draft decission tree]; otherwise, <c>false</c>.</value>
        public bool AllowDraftDecissionTree
        {
            get
            {
                return this._appSettings.AllowDraftDecissionTree;
            }

            set
            {
                if (value != this.AllowDraftDecissionTree)
                {
                    this._appSettings.AllowDraftDecissionTree = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public IMvxCommand CloseCommand
        {
            get { return new MvxCommand(() => this.Close(this)); }
        }

        /// <summary>
        /// Gets the command calendar ringtone.
        /// </summary>
        /// <value>The command calendar ringtone.</value>
        public IMvxCommand CommandCalendarRingtone
        {
            get
            {
                return new MvxCommand(() =>
                {
                    this._ringtoneService.Open(this._appSettings.CalendarSound, (ringtone, ringtoneName) =>
                    {
                        this.CalendarRingtoneName = ringtoneName;
                        this._appSettings.CalendarSound = ringtone;
                    });
                });
            }
        }

        /// <summary>
        /// Gets the command message ringtone.
        /// </summary>
        /// <value>The command message ringtone.</value>
        public IMvxCommand CommandMessageRingtone
        {
            get
            {
                return new MvxCommand(() =>
                {
                    this._ringtoneService.Open(this._appSettings.MessageReceivedSound, (ringtone, ringtoneName) =>
                    {
                        this.MessageRingtoneName = ringtoneName;
                        this._appSettings.MessageReceivedSound = ringtone;
                    });
                });
            }
        }
    }
}
