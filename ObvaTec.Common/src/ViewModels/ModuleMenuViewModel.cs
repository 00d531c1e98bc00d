/*
 * Backs the main menu screen: it turns the care modules from the modules service into the ordered
 * list the menu binds to, and turns a tapped module into navigation to its screen, a web page or a
 * video call. The constructor stores the services, listens to its own PropertyChanged, loads data
 * and subscribes on the main thread to refresh and new-custom-measurement messages. Whenever the
 * full module list changes, through the Modules setter, the resume command or a custom-measurement
 * message, ShowedModules is rebuilt by PrepareModules, whose grouping depends on IsAdmin.
 * Navigation reads the user id and sex that Init stores; until Init runs, null is passed on
 * instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Messages;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Common.ViewModels.MyGlucoHealth;
using ObvaTec.Common.ViewModels.Questions;
using Newtonsoft.Json.Linq;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;

namespace ObvaTec.Common.ViewModels
{
    public class ModuleMenuViewModel : SyncViewModel
    {
        #region Fields

        readonly IModulesService _modulesService;
        readonly IApplicationService _applicationService;

        /// <summary>
        /// Token for the custom-measurement subscription. MvvmCross messenger subscriptions are
        /// held weakly by default, so the token must stay referenced for as long as the messages
        /// should arrive.
        /// </summary>
        IDisposable _subscriptionCustomMeasurements;
        /// <summary>
        /// Set by Init and passed to most module screens as the user parameter; null until
        /// Init(userid, ...) runs.
        /// </summary>
        string _currentUserId;
        /// <summary>
        /// Set by Init and passed only to the pain-scale and wheel screens.
        /// </summary>
        string _currentUserSex;
        /// <summary>
        /// Full list as delivered by the modules service, plus custom measurements merged in by
        /// NewCustomMeasurementsDeliver.
        /// </summary>
        List<CareModule> _modules;
        /// <summary>
        /// Filtered and ordered subset of _modules produced by PrepareModules; this is what the
        /// menu shows.
        /// </summary>
        List<CareModule> _showedModules;

        #endregion

        public ModuleMenuViewModel(IEventRepository dbManager,
                                   ICalendarService calendarService,
                                   IAppSettings appSettings,
                                   IClock clock,
                                   INotificationScheduler notificationScheduler,
                                   INotificationDisplayer notificationDisplayer,
                                   IMvxReachability reachability,
                                   IMvxMessenger messenger,
                                   ICareSamlLoginFactory careSamlLoginFactory,
                                   ICOPDPersistence copdPersistance,
                                   IAudioStoreService audioStoreService,
                                   IModulesService modulesService,
                                   ISyncDataService syncDataService)
            : base(dbManager,
                   calendarService,
                   appSettings,
                   clock,
                   notificationScheduler,
                   notificationDisplayer,
                   reachability,
                   messenger,
                   careSamlLoginFactory,
                   copdPersistance,
                   audioStoreService,
                   syncDataService)
        {
            _modulesService = modulesService;
            // Stored before anything reads IsAdmin, DomainName or UserName, since those all go
            // through _appSettings.
            _appSettings = appSettings;

            // Lets OnPropertyChanged forward IsLoading and IsAuthenticating changes to the
            // combined IsLoadingOrAuthenticating property.
            PropertyChanged += OnPropertyChanged;

            _applicationService = Mvx.GetSingleton<IApplicationService>();
            ReloadData(true);

            // Both subscriptions deliver on the main thread, so the handlers may change bound
            // properties directly.
            _subscriptionRefresh = messenger.SubscribeOnMainThread<RefreshNeededMessage>(OnRefreshNeeded);
            _subscriptionCustomMeasurements = messenger.SubscribeOnMainThread<NewCustomMeasurementModulesMessage>(NewCustomMeasurementsDeliver);
        }

        public override string Title
        {
            // Localized on every read, so it follows the current language.
            get { return "Main Menu".Local(); }
        }

        public void Init()
        {
        }

        public void Init(string userid, string userName, string sex)
        {
            // The userName argument is not stored; only the id and sex are kept for later
            // navigation.
            _currentUserId = userid;
            _currentUserSex = sex;
        }

        #region Properties

        public List<CareModule> Modules
        {
            get { return _modules; }
            // Setting the full list also rebuilds the shown list, so callers never have to set
            // both.
            set
            {
                _modules = value;
                ShowedModules = value;
            }
        }

        public List<CareModule> ShowedModules
        {
            get { return _showedModules; }
            set
            {
                // The value is not stored as given but passed through PrepareModules, which needs
                // a non-null list, because it calls FirstOrDefault on it.
                _showedModules = PrepareModules(value);
                RaisePropertyChanged(() => ShowedModules);
            }
        }

        public bool IsAdmin
        {
            get { return _appSettings.IsAdmin; }
        }

        public string DomainName
        {
            get
            {
                // Returns null unless both name and URL are set and the substring below succeeds.
                if (!string.IsNullOrEmpty(_appSettings.DomainName) && !string.IsNullOrEmpty(_appSettings.DomainUrl))
                {
                    // IndexOfAny matches the first character of the URL that occurs anywhere in
                    // the name, not the whole name, and the result is moved back one place.
                    // Example: URL "xx/abc/" and name "abc" give 'a' at 3, so start is 2, end is 6
                    // and the result is "/abc". If nothing matches, start is -2, Substring throws
                    // and the catch below reports it.
                    int start = _appSettings.DomainUrl.ToLower().IndexOfAny(_appSettings.DomainName.ToLower().ToCharArray()) - 1;
                    int end = _appSettings.DomainUrl.LastIndexOf('/');

                    if (end > start)
                    {
                        // A match at index 0 gives -1, which is moved up to the start of the
                        // string.
                        if (start == -1)
                        {
                            start = 0;
                        }
                        try
                        {
                            return _appSettings.DomainUrl.Substring(start, end - start);
                        }
                        catch (Exception error)
                        {
                            // The failing URL is sent with the error so the report shows which
                            // value could not be cut.
                            var dict = new Dictionary<string, string>
                                {
                                    { AnalyticsKeyNames.DOMAINNAME, _appSettings.DomainUrl }
                                };

                            Mvx.GetSingleton<IInsightsService>().ReportError(error, dict);
                        }
                    }
                }

                return null;
            }
        }

        public string UserName
        {
            get
            {
                // With no settings the read still succeeds: the null case is reported to analytics
                // and an empty name is returned.
                if (_appSettings != null)
                {
                    return _appSettings.UserName;
                }

                Mvx.GetSingleton<IInsightsService>().ReportMessage(
                    AnalyticsEventNames.NULLREFERENCE, 
                    AnalyticsEventNames.ISSUE, 
                    "#465");

                return string.Empty;
            }
        }

        #endregion Properties

        #region Commands

        public IMvxCommand ShowModuleCommand
        {
            // A new command is built on each read; its parameter is the module the user tapped.
            get { return new MvxCommand<CareModule>(DoShowViewModel); }
        }

        public bool IsLoadingOrAuthenticating
        {
            // Combined flag for the view; OnPropertyChanged raises its change whenever either part
            // changes.
            get { return IsLoading || IsAuthenticating; }
        }

        /// <summary>
        /// Maps the tapped module's type to a screen, and passes the anonymous object's property
        /// names as navigation parameters, so each name must match what that screen takes
        /// (currentUserId, userid and userId are all used). A type with no case does nothing, and a
        /// null module throws when its Type is read.
        /// </summary>
        private void DoShowViewModel(CareModule careModule)
        {
            switch (careModule.Type)
            {
                case CareModuleType.Help:
                    // The help service's list is refilled before the help screen opens, so that
                    // screen sees the current help modules.
                    LoadHelpModules();
                    ShowViewModel<HelpViewModel>();
                    break;

                case CareModuleType.Settings:
                    ShowViewModel<SettingsViewModel>();
                    break;

                case CareModuleType.Calendar:
                    ShowViewModel<MainViewModel>();
                    break;

                case CareModuleType.Message:
                    ShowViewModel<MessageListViewModel>();
                    break;

                case CareModuleType.Citizens:
                    ShowViewModel<EarlyDetectionViewModel>();
                    break;

                case CareModuleType.Measurement:
                    ShowViewModel<MeasureViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.CustomMeasurement:
                    // Custom measurements share one screen, and the module's Id tells it which
                    // measurement to open.
                    ShowViewModel<CustomMeasurementViewModel>(new { measurementId = careModule.Id, currentUserId = _currentUserId });
                    break;

                case CareModuleType.PregnantMeasure:
                    ShowViewModel<PregnantMeasureViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.MobileWebHome:
                    // The web-care calls run on the main thread, and AuthenticateAndThen is handed
                    // to them as the step that authenticates before the page is shown.
                    InvokeOnMainThread(() => Mvx.GetSingleton<IWebCareService>().ShowWebPortal(AuthenticateAndThen));
                    break;

                case CareModuleType.MyActivities:
                    InvokeOnMainThread(() => Mvx.GetSingleton<IWebCareService>().ShowMyActivities(AuthenticateAndThen));
                    break;

                case CareModuleType.Results:
                    InvokeOnMainThread(
                        () => Mvx.GetSingleton<IWebCareService>().ShowResults(AuthenticateAndThen, _currentUserId));
                    break;

                case CareModuleType.Audio:
                    ShowViewModel<AudioListViewModel>();
                    break;

                case CareModuleType.BloodPressure:
                    ShowViewModel<BloodPressureViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.Weight:
                    ShowViewModel<WeightViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.BloodSugar:
                    ShowViewModel<MyGlucoHealthViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.HeartOxygen:
                    ShowViewModel<NoninViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.Spirometer:
                    ShowViewModel<ZephyrViewModel>(new { currentUserId = _currentUserId });
                    break;

                case CareModuleType.DecisionTree:
                    ShowViewModel<DecisionTreesListViewModel>();
                    break;

                case CareModuleType.DepressionScale:
                    ShowViewModel<EDDepressionViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.MainParameter:
                    ShowViewModel<TOBSViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.ChangeSchema:
                    ShowViewModel<EDChangeSchemaViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.StoleGangTest:
                    ShowViewModel<EDChairTestViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.NutriEvalutation:
                    ShowViewModel<EDNutritionSchemaViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.PainScale:
                    ShowViewModel<EDPainScaleViewModel>(new { userid = _currentUserId, sex = _currentUserSex });
                    break;

                case CareModuleType.HoldWheel:
                    ShowViewModel<EDWheelViewModel>(new { userid = _currentUserId, sex = _currentUserSex });
                    break;
                    
                case CareModuleType.BMI:
                    ShowViewModel<EDBMIFormViewModel>(new { userId = _currentUserId });
                    break;

                case CareModuleType.VideoUsers:
                    ShowViewModel<VideoMeetingListModuleViewModel>(new { userId = _currentUserId });
                    break;

                case CareModuleType.FallRegistration:
                    ShowViewModel<EDFallRegistrationViewModel>(new { userid = _currentUserId });
                    break;

                case CareModuleType.EarlySigns:
                    // Sex comes from the app settings here, not from the value Init stored.
                    ShowViewModel<EDEarlySignsViewModel>(new { userid = _currentUserId, sex = _appSettings.UserSex });
                    break;

                case CareModuleType.VideoCallCenter:
                    DoCallCallCenter();
                    break;
            }
        }

        /// <summary>
        /// Asks the video app for the call-centre admins, then asks the call-centre service for the
        /// next candidate among them. A candidate with a username is called in a new meeting; a
        /// candidate with a blank username ends with no call and no error.
        /// </summary>
        private void DoCallCallCenter()
        {
            Mvx.GetSingleton<IVideoMeetingApp>().CallToCallCenter((admins) =>
            {
                // The callback value is expected to be a JArray of usernames; `as` gives null for
                // any other type, and ToObject then throws.
                List<string> usernames = (admins as JArray).ToObject<List<string>>();

                Mvx.GetSingleton<ICallCenterService>().NextCallAdminCandidate(usernames, (candidate) =>
                {
                    // If there are logged in users
                    if (!string.IsNullOrWhiteSpace(candidate.Username))
                    {
                        // Call them
                        Mvx.GetSingleton<IVideoMeetingApp>().CallTo(candidate.UserId.ToString(), candidate.Username,
                            candidate.FullName,
                            newMeeting: true);
                    }
                },
                (onDuty) =>
                {
                    // The on-duty text is used as both the title and the message of the error.
                    RaiseError(onDuty, onDuty);
                },
                (error) =>
                {
                    RaiseError("Error".Local(), error);
                });
            });
        }

        /// <summary>
        /// Checks authentication and then runs exactly one of the two actions: the guest action for
        /// a guest session, the other for a logged-in user. If the check fails, a localized error
        /// is raised instead.
        /// </summary>
        private void AskGoOutApp(Action onIsGuestAction, Action onIsLogAction)
        {
            CheckAuthentication(loggedInResponse =>
            {
                if (loggedInResponse.IsGuest)
                {
                    onIsGuestAction();
                }
                else
                {
                    onIsLogAction();
                }
            }, success =>
            {
                RaiseError("Error".Local(), success);
            });
        }

        /// <summary>
        /// Builds the menu in three groups: the fixed head sorted by DisplayOrder, then the middle
        /// group sorted by title with DanishAlphabeticalComparer, then the tail (Help and, for
        /// non-admins, the video call centre) sorted by DisplayOrder. Each lookup takes only the
        /// first module of a type, and a type not named here (Settings, for example) never appears.
        /// An empty input gives an empty list.
        /// </summary>
        private List<CareModule> PrepareModules(List<CareModule> modules)
        {
            var interimList = new List<CareModule>();
            var needOrderList = new List<CareModule>();
            var lastList = new List<CareModule>();
            var appendList = new List<CareModule>();

            // FirstOrDefault gives null when a type is missing; these nulls are removed before the
            // lists are merged.
            needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.MobileWebHome));
            needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.MyActivities));
            needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Calendar));
            needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Message));
            needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Audio));

            lastList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Help));

            // Admins get decision trees, citizens and video users in the head and no measurement
            // group. Non-admins get Results in the head and the measurement and assessment modules
            // in the alphabetical middle group.
            if (IsAdmin)
            {
                needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.DecisionTree));
                needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Citizens));
                needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.VideoUsers));
            }
            else
            {
                needOrderList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Results));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Measurement));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.CustomMeasurement));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.PregnantMeasure));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.BloodPressure));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Weight));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.BloodSugar));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.HeartOxygen));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.Spirometer));

                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.DecisionTree));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.StoleGangTest));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.BMI));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.PainScale));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.MainParameter));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.ChangeSchema));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.NutriEvalutation));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.HoldWheel));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.DepressionScale));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.EarlySigns));
                appendList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.FallRegistration));

                // The video call centre is sorted with Help by DisplayOrder, so their relative
                // order depends on those values.
                lastList.Add(modules.FirstOrDefault(x => x.Type == CareModuleType.VideoCallCenter));

                // All custom measurements are added, not just the first. The first one was already
                // added above, so Distinct below drops the repeat, since it is the same object.
                appendList.AddRange(modules.Where(x => x.Type == CareModuleType.CustomMeasurement).ToList());
            }

            // Example: MobileWebHome with DisplayOrder 3 and Calendar with 1 come out as Calendar,
            // then MobileWebHome, whatever their order in the input.
            interimList.AddRange(needOrderList.Where(x => x != null).OrderBy(x => x.DisplayOrder));
            // Modules with no title are dropped from the middle group, since that group is sorted
            // by title.
            interimList.AddRange(appendList.Distinct().Where(x => x != null && !String.IsNullOrEmpty(x.Title))
                                   .OrderBy(x=>x.Title, new DanishAlphabeticalComparer())
                                   .ToList());

            interimList.AddRange(lastList.Where(x => x != null).OrderBy(x => x.DisplayOrder));

            return interimList;
        }

        private void LoadHelpModules()
        {
            // Both services are resolved from the container each time, and the help service's list
            // is replaced, not appended to, so repeated opens do not duplicate entries.
            var helpFrameworkService = Mvx.GetSingleton<IHelpService>();
            var helpFactoryService = Mvx.GetSingleton<IHelpFactoryService>();

            helpFrameworkService.HelpModules.Clear();
            helpFrameworkService.HelpModules.AddRange(helpFactoryService.GetHelpModules());
        }

        #endregion Commands

        #region Overrides

        public override IMvxCommand CommandOnResume
        {
            get
            {
                // On each resume the full list is fetched again from the modules service, and
                // ShowedModules is rebuilt from it before the base resume logic runs.
                return new MvxCommand(() =>
                    {
                        Modules = _modulesService.PatientCareModules().ToList();
                        ShowedModules = _modules;

                        base.CommandOnResume.Execute();
                    });
            }
        }

        #endregion Overrides

        #region Handlers

        private void NewCustomMeasurementsDeliver(NewCustomMeasurementModulesMessage newCustomMeasurements)
        {
            // The message holds all of the site's wizards: they take the place of those listed before.
            _modules.RemoveAll(m => m.Type == CareModuleType.CustomMeasurement);
            // _modules must already be set by this time, because RemoveAll and AddRange are called
            // on it directly.
            _modules.AddRange(_modulesService.RetrieveCustomMeasurements(newCustomMeasurements.CustomMeasurements).ToList());

            // Modules is raised by hand because its list was changed in place and its setter was
            // not used.
            RaisePropertyChanged(() => Modules);

            // Rebuilds the shown list so the new custom measurements appear in the alphabetical
            // group.
            ShowedModules = _modules;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // These strings must match the base property names exactly, otherwise the combined
                // flag stops updating.
                case "IsLoading":
                case "IsAuthenticating":
                    RaisePropertyChanged(() => IsLoadingOrAuthenticating);
                    break;
            }
        }

        #endregion
    }
}
