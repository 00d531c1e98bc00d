/*
 * Drives the screen where the user picks a care domain and signs in to it. GetDomainList fetches
 * the domains and wraps each one so it can report its own selection back through OnDomainSelected.
 * Picking a domain triggers a web-cookie login. A successful login loads the user's account,
 * copies it into the shared IAppSettings, checks for an app update and finally opens the module
 * menu. Any failure along the way can clear the saved domain settings and the selection, and
 * IsLoading is raised and lowered around each network step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.ViewModels
{
    public class ChooseDomainViewModel : BaseViewModel, IDomainWithSelectionParent
    {
        #region Fields
        /// <summary>
        /// Lists domains and reports whether the list request succeeded; GetDomainList only uses
        /// the callback form.
        /// </summary>
        private readonly IDomainService _domainService;
        private readonly IAppSettings _appSettings;
        private readonly ILoggedInUserService _loggedInUserService;
        private readonly IEventRepository _dbManager;
        /// <summary>
        /// Resolved in the constructor from the MvvmCross singleton registry instead of being
        /// injected like the other services.
        /// </summary>
        private readonly IUpdateServiceApp _updateServiceApp;


        private readonly CollectCredentialsInteraction _collectCredentialsInteraction = new CollectCredentialsInteraction();
        private readonly CollectWebCookiesInteraction _collectWebCookiesInteraction = new CollectWebCookiesInteraction();
        private bool _isLoading;
        private bool _isFailed;
        private ConfirmInteraction _confirm = new ConfirmInteraction();
        private ProgressInteraction _progress = new ProgressInteraction();

        /// <summary>
        /// Starts empty rather than null, so the LINQ calls over Domains work before the first
        /// fetch completes.
        /// </summary>
        private List<DomainWithSelection> _domains = new List<DomainWithSelection>();

        #endregion
        #region Constructor
        public ChooseDomainViewModel(
            IDomainService domainService,
            IAppSettings appSettings,
            IMvxReachability reachability,
            IEventRepository dbManager,
            ICareSamlLoginFactory careSamlLoginFactory,
            ILoggedInUserService loggedInUserService,
            ISyncDataService syncDataService
            ) : base(reachability,careSamlLoginFactory,appSettings)
        {
            _domainService = domainService;
            _appSettings = appSettings;
            _dbManager = dbManager;
            _loggedInUserService = loggedInUserService;
            _updateServiceApp = Cirrious.CrossCore.Mvx.GetSingleton<IUpdateServiceApp>();
            // Subscribes to its own change events so that IsLoadingOrAuthenticating is
            // re-announced whenever either of its inputs changes.
            PropertyChanged += OnPropertyChanged;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Combines this class's IsLoading with IsAuthenticating from the base view model;
        /// OnPropertyChanged keeps bindings to it current.
        /// </summary>
        public bool IsLoadingOrAuthenticating => IsLoading || IsAuthenticating;

        public ICollectCredentialsInteraction CollectCredentialsInteraction => _collectCredentialsInteraction;
        public ICollectWebCookiesInteraction CollectionWebCookiesInteraction => _collectWebCookiesInteraction;

        public IConfirmInteraction Confirm => _confirm;

        public IProgressInteraction Progress => _progress;
        #endregion
        #region Public API
        public List<DomainWithSelection> Domains
        {
            get { return _domains; }
            set { _domains = value; RaisePropertyChanged(() => Domains); }
        }

        /// <summary>
        /// Each read of a command property builds a fresh MvxCommand, so bindings don't share one
        /// instance.
        /// </summary>
        public IMvxCommand GetDomainListCommand => new MvxCommand(GetDomainList);
        public IMvxCommand CloseCommand => new MvxCommand(() => Close(this));
        /// <summary>
        /// Forgets that a domain and a language were chosen, then sends the app back to its start
        /// screen.
        /// </summary>
        public IMvxCommand ResetCommand => new MvxCommand(() =>
            {
                ClearDomainInfo();
                ResetAppToStart();
            }
        );

        private void ClearDomainInfo()
        {
            _appSettings.DomainSet = false;
            _appSettings.LanguageSet = false;
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public bool IsFailed
        {
            get { return _isFailed; }
            set {
            _isFailed = value; RaisePropertyChanged(() => IsFailed);
            }
        }

        private void GetDomainList()
        {
            // When the domain host can't be reached, the method fails at once without setting
            // IsLoading or calling the service.
            if (!CheckReachability(AppStart.Host("domains.example")))
            {
                IsFailed = true;
                base.RaiseError("", "problem fetching the domains list,internet".Local(), null);
                return;
            }
            IsLoading = true;
            IsFailed = false;
            // The callback runs once the service answers. IsLoading goes back to false on both
            // branches.
            _domainService.GetDomains((success, response) =>
            {
                if (success)
                {
                    // Wraps each returned domain and pre-selects the one whose name matches the
                    // saved DomainName. If nothing matches, no domain is selected. An empty
                    // response also sets IsFailed below.
                    Domains = response.Select(x => new DomainWithSelection(this, x, x.Name == _appSettings.DomainName)).ToList();
                    IsFailed = !Domains.Any();

                    var domainSelected = Domains.FirstOrDefault(x => x.Selected);

                    if (domainSelected!= null)
                    {
                        // A pre-selected domain goes straight to credential collection on the UI
                        // thread, so a returning user skips the manual pick.
                        InvokeOnMainThread(() => OnDomainSelected(domainSelected));
                    }
                }
                else
                {
                    base.RaiseError("", "problem fetching the domains list".Local(), null);
                    IsFailed = true;
                }
                IsLoading = false;
            });
        }
        #endregion

        #region IDomainWithSelectionParent implementation

        /// <summary>
        /// Only starts the login when some domain is already marked as selected; otherwise it does
        /// nothing.
        /// </summary>
        public IMvxCommand AskForCredentialsIfDomainSelectedCommand => new MvxCommand(() =>
        {
            var selectedDomain = FindSelectedDomain();
            if (selectedDomain == null)
                return;

            CollectCredentials();
            }
        );

        /// <summary>
        /// Called by a DomainWithSelection when it becomes selected. It clears the other selections
        /// so that at most one stays selected, and FindSelectedDomain relies on this.
        /// </summary>
        public void OnDomainSelected(DomainWithSelection domainWithSelection)
        {
            foreach (var domainToBeDeselected in Domains.Where(x => x != domainWithSelection && x.Selected))
            {
                domainToBeDeselected.Selected = false;
            }
            // Stores the chosen domain's site URL before the login, so the web login and later
            // requests point at that site.
            _appSettings.DomainUrl = domainWithSelection.Domain.SiteUrl;

            if (domainWithSelection != null)
            {
                CollectCredentials();
            }
        }
        #endregion

        /// <summary>
        /// Opens the web login for the selected domain, or passes null when none is selected.
        /// OnUserWebCookies gets the captured cookies, and ClearDomainSelection is passed as the
        /// second callback.
        /// </summary>
        private void CollectCredentials()
        {
            _collectWebCookiesInteraction.Raise(
                FindSelectedDomain()?.Domain, 
                OnUserWebCookies,
                ClearDomainSelection);
        }

        private DomainWithSelection FindSelectedDomain()
        {
            return Domains.FirstOrDefault(x => x.Selected);
        }
        /// <summary>
        /// Empties the local event database and rewinds both sync markers, to MinValue and an empty
        /// string, so a later sync starts from nothing.
        /// </summary>
        private void ResetDatabase()
        {
            _dbManager.ResetDatabase();
            _appSettings.MobileClientLastSyncDateTime = DateTime.MinValue;
            _appSettings.ServerLastSyncDateTimeString = string.Empty;
        }
        /// <summary>
        /// Credential-based login. It drops the selection when the site is unreachable. An
        /// UnauthorizedAccessException keeps the selection so HandlerError asks for credentials
        /// again, while any other error clears it.
        /// </summary>
        private void OnUserSuppliedCredentials(Credentials credentials)
        {
            var selectedDomain = FindSelectedDomain();
            if (selectedDomain != null)
            {
                if (!CheckReachability(selectedDomain.Domain.SiteUrl))
                {
                    ClearDomainSelection();
                    return;
                }
                IsLoading = true;
                TryAuthenticate(new AuthenticationParameters(selectedDomain.Domain, credentials),
                    (error) =>
                    {
                        HandlerError(error.Message, error.GetType() != typeof (UnauthorizedAccessException));
                    }, OnAuthenticationSuccess);
            }
        }

        private void OnUserWebCookies(string cookies, Credentials credentials)
        {
            var selectedDomain = FindSelectedDomain();

            if (selectedDomain != null)
            {
                // Writes the cookie header through a freshly resolved IAppSettings;
                // OnAuthenticationSuccess then also stores it through the injected one.
                Mvx.Resolve<IAppSettings>().CookieHeader = cookies;
                OnAuthenticationSuccess(new AuthenticationParameters(selectedDomain.Domain, credentials), cookies);
            }
        }
        

        /// <summary>
        /// Stops the loading state and reports the message. When raiseClearDomain is false the
        /// selection is kept, and credentials are asked for again once the error is dismissed.
        /// </summary>
        private void HandlerError(string message, bool raiseClearDomain = true)
        {
            IsLoading = false;
            if (raiseClearDomain)
            {
                ClearDomainSelection();
            }

            RaiseError("",message, () =>
            {
                if (!raiseClearDomain)
                {
                    CollectCredentials();
                }
            } );
        }

        /// <summary>
        /// Deselects every domain and blanks the saved sync URL, domain name, domain URL and cookie
        /// header, so no half-finished login stays in settings.
        /// </summary>
        private void ClearDomainSelection()
        {
            foreach (var domain in Domains)
            {
                domain.Selected = false;
            }
            _appSettings.SyncUrl = "";
            _appSettings.DomainName = "";
            _appSettings.DomainUrl = "";
            _appSettings.CookieHeader = "";
        }

        private void OnAuthenticationSuccess(AuthenticationParameters authenticationParameters, string cookieHeader)
        {
            IsLoading = true;
            // The path is appended to SiteUrl with no separator added, so the site URL is expected
            // to end with a slash.
            var loggedInUserUrl = authenticationParameters.Domain.SiteUrl + "site/LoggedInUser";
            _appSettings.CookieHeader = cookieHeader;
            _loggedInUserService.GetInformation(loggedInUserUrl, (success, result) =>
            {
                if (success)
                {
                    OnLoggedInUserSuccess(authenticationParameters,result, cookieHeader);
                }
                else
                {
                    HandlerError("Error getting account information".Local());
                }
            });
        }

        /// <summary>
        /// Saves the account and app data from the server, then asks the update service whether a
        /// newer app build exists before finishing the login.
        /// </summary>
        private void OnLoggedInUserSuccess(AuthenticationParameters authenticationParameters, LoggedInUserResult loggedInUserResult, string cookieHeader)
        {
            _appSettings.ModulesAvailable = loggedInUserResult.App.MobileEnabledModules;
            _appSettings.UserName = loggedInUserResult.User.Username;
            _appSettings.IsAdmin = loggedInUserResult.User.IsAdmin;
            _appSettings.Consent = loggedInUserResult.User.Consent;
            _appSettings.UserId = loggedInUserResult.User.Id;
            _appSettings.FullName = loggedInUserResult.User.UserFullName;
            _appSettings.DomainName = authenticationParameters.Domain.Name;
            _appSettings.DomainUrl = authenticationParameters.Domain.SiteUrl;
            _appSettings.ResetUser = false;

            // A password already stored in settings is kept; the one just entered is only saved
            // when none exists yet.
            if (string.IsNullOrEmpty(_appSettings.Password))
            {
                _appSettings.Password = authenticationParameters.Credentials.Password;
            }

            // Web sockets are turned on only when the enabled modules include the exact entry
            // "websockets".
            _appSettings.WebSocketsEnabled = loggedInUserResult.App.MobileEnabledModules.Contains("websockets");

            // Code 1 offers an update, code -1 reports the network as unreachable and ends the
            // app, and code 0 completes the login through EndStartLog.
            _updateServiceApp.CheckUpdate((codeUpdate, versionCode) =>
            {
                if (codeUpdate == 1)
                {
                    InvokeOnMainThread(() => {
                    // Shows the download progress first. Its cancel callback stops the update,
                    // sends the app back to the start screen and clears IsLoading.
                    _progress.Raise("download_version".Local(), true, 0, () => {
                        _updateServiceApp.Cancel();
                        ChangePresentation(new ResetAppToStartHint());
                        IsLoading = false;
                    });

                    _confirm.Raise("", "UpdateNotification".Local(), () => {
                            _updateServiceApp.DoUpdate(versionCode,(percentage) =>
                            {
                                // Progress below 100 keeps the download label; from 100 on, the
                                // label switches to installing. For example, 40 shows download at
                                // 40 and 100 shows install.
                                if(percentage >= 100)
                                {
                                    _progress.Raise("install_version".Local(), false, percentage);
                                }
                                else
                                {
                                    _progress.Raise("download_version".Local(), false, percentage);
                                }

                            });
                        });
                    });
                }
                else if(codeUpdate == -1)
                {
                    InvokeOnMainThread(() => {
                        _confirm.Raise("", "NetworkUnreachable".Local(), null, null);
                        // Thrown on the UI thread right after the notice is raised, to end the
                        // application.
                        throw new EndApplicationException();
                    });
                }
                else if(codeUpdate == 0)
                {
                    EndStartLog(authenticationParameters, loggedInUserResult, cookieHeader);
                }

            });
        }
        /// <summary>
        /// Completes a login: it stores the domain's service URLs and app preferences, saves
        /// non-admin user data locally, then opens the module menu.
        /// </summary>
        private void EndStartLog(AuthenticationParameters authenticationParameters, LoggedInUserResult loggedInUserResult, string cookieHeader)
        {
            // The settings writes and the database insert run on a worker task, and Wait blocks
            // until they finish, so the flag and navigation below see them done.
            Task.Factory.StartNew(() => {
                _appSettings.SyncUrl = authenticationParameters.Domain.SiteUrl + "calendar/sync/getChanges";
                _appSettings.FallUrl = authenticationParameters.Domain.SiteUrl + "ifall/index/create";
                _appSettings.DeviceDataUrl = authenticationParameters.Domain.SiteUrl + "DeviceData/index/create";
                _appSettings.DomainSet = true;
                _appSettings.CookieHeader = cookieHeader;
                // The server value is used as minutes, since the TimeSpan arguments are days,
                // hours, minutes and seconds; 15 gives a 15-minute interval.
                _appSettings.MobileRefreshInterval = new TimeSpan(0, 0, loggedInUserResult.App.MobileRefreshInterval, 0);
                _appSettings.MobileDefaultModule = loggedInUserResult.App.MobileDefaultModule;
                _appSettings.DisableMedicine = loggedInUserResult.App.CsDisableMedicine;
                // A numeric sex value of 0 maps to "male" and every other value to "female".
                _appSettings.UserSex = (int) loggedInUserResult.Sex == 0 ? "male" : "female";
                _appSettings.AudioIncomingMessage = true;
                _appSettings.AlarmEnabled = true;
                _appSettings.UserMail = loggedInUserResult.User.Email;

                if (!_appSettings.IsAdmin)
                {
                    // For non-admin users, the baseline user data is stamped with the stored user
                    // id and sex before it is inserted.
                    var userData = loggedInUserResult.BaseLine.Optional().CSData.Optional();
                    userData.Id = _appSettings.UserId;
                    userData.Sex = _appSettings.UserSex;
                    _dbManager.InsertUserData(userData);
                }
            }).Wait();
            _appSettings.RequireReloadFromServer = true;

            // Admins open the module menu with no parameters; other users pass their id, full name
            // and sex along.
            if (_appSettings.IsAdmin)
                ShowViewModel<ModuleMenuViewModel>();
            else
                ShowViewModel<ModuleMenuViewModel>(new
                {
                    userid = _appSettings.UserId,
                    userName = _appSettings.FullName,
                    sex = _appSettings.UserSex
                });
        }

        

        /// <summary>
        /// Cancelling behaves exactly like ResetCommand: it clears both chosen flags and restarts
        /// the app.
        /// </summary>
        public override IMvxCommand CancelCommand => new MvxCommand(() => { ResetCommand.Execute(); });
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "IsLoading":
                case "IsAuthenticating":
                    RaisePropertyChanged(() => IsLoadingOrAuthenticating);
                    break;
                default:
                    break;

            }
        }

    }
}
