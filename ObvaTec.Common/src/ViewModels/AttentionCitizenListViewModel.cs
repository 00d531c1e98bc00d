/*
 * Backs a screen for one citizen's care: it shows their name, triage colour and picture, lists the
 * care modules that can be opened for them, and opens the matching form or web page when one is
 * picked. Init must run first, because it stores the user id, name and sex that every navigation
 * call and the photo upload read later. Each time the resume command runs, the module list is
 * rebuilt from the module service: it is filtered to a fixed set of types and sorted by title.
 * Errors from Init, from the authentication checks and from the photo upload are either reported
 * to the insights service or raised to the view.
 */
using System.Linq;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Common.ViewModels.MyGlucoHealth;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Services.Analytics;
using System.Collections.Generic;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.ViewModels.Health;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.ViewModels
{
    public class AttentionCitizenListViewModel : BaseViewModel
    {
        readonly IEventRepository _eventRepository;
        readonly IAppSettings _appSettings;
        readonly IModulesService _edModuleService;
        readonly IApplicationService _applicationService;
        readonly IPictureService _pictureService;
        readonly IWebCareService _webCareService;
        readonly ISyncDataService _syncDataService;

        /// <summary>
        /// Numeric id kept as a string. It is passed as-is to the child view models and parsed with
        /// int.Parse for the repository and sync calls.
        /// </summary>
        string _currentUserId;

        string _currentUserName;
        public string CurrentUserName
        {
            get { return _currentUserName;
            }
        }

        /// <summary>
        /// The screen title is the citizen's name as given to Init, so it is null until Init has
        /// run.
        /// </summary>
        public override string Title
        {
            get { return CurrentUserName; }
        }

        string _currentSex;

        MvxColor _triageColor;

        public MvxColor TriageColor
        {
            get { return _triageColor; }
            set
            {
                _triageColor = value;
                RaisePropertyChanged(() => TriageColor);
            }
        }

        string _image;

        public string Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        public AttentionCitizenListViewModel(IMvxReachability reachability, Services.Saml.ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, IEventRepository repository, IModulesService edModuleService, ISyncDataService syncDataService) : base(reachability, careSamlLoginFactory, appSettings)
        {
            _eventRepository = repository;
            _appSettings = appSettings;
            _edModuleService = edModuleService;
            _syncDataService = syncDataService;
            // These three services come from the Mvx container rather than through the
            // constructor. The picture service is resolved per call, and the other two are
            // container singletons.
            _applicationService = Cirrious.CrossCore.Mvx.GetSingleton <IApplicationService> ();
            _pictureService = Cirrious.CrossCore.Mvx.Resolve<IPictureService> ();
            _webCareService = Cirrious.CrossCore.Mvx.GetSingleton<IWebCareService>();
        }

        /// <summary>
        /// Expects userid to be an integer string. A non-numeric or null id makes int.Parse throw.
        /// The exception is caught, so name and sex are already stored, but the triage colour and
        /// Image are left unset.
        /// </summary>
        public void Init(string userid, string userName, string sex, string image)
        {

            // Created before the try block so the catch can report whatever diagnostics were
            // gathered before the failure.
            var parameters = new Dictionary<string,string> ();    
            try {
                // Only whether each value is empty is recorded, as "True" or "False", not the
                // value itself. For example, an empty userid records "True".
                parameters.Add (AnalyticsKeyNames.USERID, string.IsNullOrEmpty (userid).ToString ());
                parameters.Add (AnalyticsKeyNames.USERNAME, string.IsNullOrEmpty (userName).ToString ());

                _currentUserId = userid;
                _currentUserName = userName;
                _currentSex = sex;

                var userBaseLine = _eventRepository.GetUserBaseLine (int.Parse (_currentUserId));
                parameters.Add (AnalyticsKeyNames.USERBASELINE, (userBaseLine == null).ToString ());

                // With no baseline stored for the user, the triage colour keeps its previous
                // value.
                if (userBaseLine != null)
                    TriageColor = userBaseLine.StateColorValue;

                Image = image;
            } catch (System.Exception ex) {
                IInsightsService insightsService = Cirrious.CrossCore.Mvx.GetSingleton<IInsightsService> ();
                insightsService.ReportError (ex, parameters);
            }
        }



        /// <summary>
        /// Read straight from the settings on each get. It raises no change notification, so
        /// bindings only see the value current when they read it.
        /// </summary>
        public bool IsAdmin {
            get { 
                return _appSettings.IsAdmin;
            }
        }

        public IMvxCommand FormSelectedCommand
        {
            // A new command is built on every read. Its parameter is the CareModule the view
            // passes in.
            get{ return new Cirrious.MvvmCross.ViewModels.MvxCommand<CareModule> (ShowFormFor); }
        }

        /// <summary>
        /// Maps the module's type to a target view model and the parameter wrapper that view model
        /// expects. Types not listed here do nothing. The module must not be null. PainScale and
        /// HoldWheel pass the sex given to Init, while EarlySigns and FallRegistration pass the sex
        /// from app settings.
        /// </summary>
        public void ShowFormFor(CareModule module)
        {

            switch (module.Type) {
            case CareModuleType.Help:

                ShowViewModel<HelpViewModel> ();
                break;
            case CareModuleType.Measurement:
                ShowViewModel<MeasureViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.PregnantMeasure:
                ShowViewModel<PregnantMeasureViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.HeartOxygen:
                ShowViewModel<NoninViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.BloodPressure:
                ShowViewModel<BloodPressureViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.BloodSugar:
                ShowViewModel<MyGlucoHealthViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.Weight:
                ShowViewModel<WeightViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.Spirometer:
                ShowViewModel<ZephyrViewModel> (new IdParameter<string>(_currentUserId));
                break;
            case CareModuleType.ChangeSchema:
                ShowViewModel<EDChangeSchemaViewModel> (new ParticipantIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.DepressionScale:
                ShowViewModel<EDDepressionViewModel> (new ParticipantIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.BMI:
                ShowViewModel<EDBMIFormViewModel> (new RelativeIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.StoleGangTest:
                ShowViewModel<EDChairTestViewModel> (new ParticipantIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.MainParameter:
                ShowViewModel<TOBSViewModel> (new ParticipantIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.NutriEvalutation:
                ShowViewModel<EDNutritionSchemaViewModel> (new ParticipantIdParameter<string>(_currentUserId));
                break;
            case CareModuleType.PainScale:
                ShowViewModel<EDPainScaleViewModel> (new UserIdParameter<string, string>(_currentUserId,_currentSex));
                break;
            case CareModuleType.Takeprofilephoto:
                TakeProfilePhoto ();
                break;
            case CareModuleType.HoldWheel:
                ShowViewModel<EDWheelViewModel> (new UserIdParameter<string,string>(_currentUserId,_currentSex));
                break;
            case CareModuleType.MyActivities:
                GoMyActivities ();
                break;
            case CareModuleType.Results:
                GoMyResults ();
                break;
            case CareModuleType.CustomMeasurement:
                // Custom measurements need the module's own id besides the user id, so the target
                // can tell which custom measurement to show.
                ShowViewModel<CustomMeasurementViewModel> (new CustomMeasurementIdParameter<string, string> (module.Id, _currentUserId));
                break;
            case CareModuleType.EarlySigns:
                ShowViewModel<EDEarlySignsViewModel>(new UserIdParameter<string, string>(_currentUserId, _appSettings.UserSex));
                break;
            case CareModuleType.FallRegistration:
                ShowViewModel<EDFallRegistrationViewModel>(new UserIdParameter<string, string>(_currentUserId, _appSettings.UserSex));
                break;
            }
        }

        void GoMyActivities()
        {
            // The success callback's IsGuest value chooses the path. Guests go through the web
            // service, which is handed AuthenticateAndThen to continue after signing in. Other
            // users get the activities page for this citizen opened directly. Both paths run on
            // the main thread because they open UI.
            CheckAuthentication(log => {
                if(log.IsGuest)
                {
                    InvokeOnMainThread(()=>
                        {
                            _webCareService.ShowMyActivities(AuthenticateAndThen, _currentUserId);  
                        });
                } else
                {
                    InvokeOnMainThread(()=>
                        {
                            _webCareService.ShowWebPage( AppSettings.MyActivitiesWebForUser (_currentUserId), "MyActivities".Local());   
                        });
                }
            }, error=> {
                IInsightsService insightsService = Cirrious.CrossCore.Mvx.GetSingleton<IInsightsService> ();
                insightsService.ReportError (new System.Exception (error));
            });
        }

        /// <summary>
        /// Follows the same guest and non-guest split as GoMyActivities, but for the results page
        /// and its localized title.
        /// </summary>
        void GoMyResults()
        {
            CheckAuthentication(log => {
                if(log.IsGuest)
                {
                    InvokeOnMainThread(()=>
                        {
                            _webCareService.ShowResults(AuthenticateAndThen, _currentUserId);     
                        });
                } else
                {
                    InvokeOnMainThread(()=>
                        {
                             _webCareService.ShowWebPage( AppSettings.ResultsWeb (_currentUserId), "Results".Local());   
                        });
                }
            }, error =>  {
                IInsightsService insightsService = Cirrious.CrossCore.Mvx.GetSingleton<IInsightsService> ();
                insightsService.ReportError (new System.Exception (error));
            });
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and exceptions are not returned to
        /// ShowFormFor. A null result from the camera, or no picture service, ends it without doing
        /// anything.
        /// </summary>
        async void TakeProfilePhoto()
        {
            var bytes = await PhotoService.TakePhoto();
            if (_pictureService != null && bytes != null) {
              
                // A 40 by 40 copy is what gets stored locally through the sync service.
                var reducedBytes = PhotoService.GetPhotoWithSize (bytes, 40,40);

                _syncDataService.UpdateProfileImage (int.Parse (_currentUserId), reducedBytes);

                System.Threading.Tasks.Task.Delay (200).Wait ();

                // Builds the upload URL by appending the path straight onto DomainUrl, so
                // DomainUrl must already end with a separator. For user id 42 the path part
                // becomes CitizenManagement/index/upload/42?qqfile=.
                var pathUpdate = string.Format ("{0}CitizenManagement/index/upload/{1}?qqfile=", _appSettings.DomainUrl, _currentUserId);
                    
                // The full-size bytes are uploaded. A failure is shown to the user through
                // RaiseError with the server's message, and success is silent.
                _pictureService.UploadProfilePicture (pathUpdate,
                    bytes,
                    (success, message) => {
                        if (!success) {
                            RaiseError ("Error", message);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Null until the resume command first runs. The setter raises a change notification so the
        /// bound list refreshes.
        /// </summary>
        List<CareModule> _modules;

        public List<CareModule> Modules {
            get { return _modules; }
            set {
                _modules = value;
                RaisePropertyChanged (() => Modules);
            }
        }

        /// <summary>
        /// Opens the citizen detail screen for the id stored by Init. A new command is built on
        /// each read.
        /// </summary>
        public IMvxCommand CommandDetailCitizen {
            get {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand (() => {
                    ShowViewModel<EDCitizenDetailViewModel> (new IdParameter<string> (_currentUserId));
                });
            }
        }

        /// <summary>
        /// Takes the first module of each of twenty listed types and drops any type that is
        /// missing. Later duplicates of a type are ignored. Help and CustomMeasurement are not in
        /// the list, so they never appear here. For example, an input of [Weight A, Weight B, Help]
        /// yields [Weight A].
        /// </summary>
        List<CareModule> GetAttentionModules(List<CareModule> careModules)
        {
            var modules = new List<CareModule> {
                careModules.FirstOrDefault (x => x.Type == CareModuleType.Measurement),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.HeartOxygen),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.BloodPressure),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.BloodSugar),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.Weight),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.Spirometer),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.DepressionScale),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.BMI),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.StoleGangTest),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.MainParameter),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.ChangeSchema),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.HoldWheel),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.NutriEvalutation),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.PainScale),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.Takeprofilephoto),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.MyActivities),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.PregnantMeasure),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.EarlySigns),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.FallRegistration),
                careModules.FirstOrDefault (x => x.Type == CareModuleType.Results),
            }.Where (x => x != null);

            // The order of the list above is thrown away. The result is sorted by title with the
            // Danish alphabetical comparer and copied into a new List.
            return modules.OrderBy (x => x.Title, new DanishAlphabeticalComparer ()).ToList ();
        }

        /// <summary>
        /// Each time the command runs, Modules is replaced with a freshly filtered and sorted copy
        /// of the patient's care modules, which raises the change notification.
        /// </summary>
        public override IMvxCommand CommandOnResume {
            get {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand (() => {
                    Modules = GetAttentionModules (_edModuleService.PatientCareModules ().ToList ());
                });
            }
        }
    }


}
