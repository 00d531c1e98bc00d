/*
 * Shared base for view models. It exposes logged-in user details read from app settings, along
 * with error, confirm and signalling-icon interactions that views listen on. Helpers raise these
 * prompts on the main thread. The constructor subscribes to socket online and offline messages to
 * switch the signalling icon. Authentication runs from AuthenticateAndThen into TryAuthenticate: a
 * reachability check, a login created by the factory, then a state-change handler that reports
 * once on error or success. On success the cookie header and the auth time are stored. Submit
 * callbacks clear IsSubmitting and map the network result to a prompt.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Interaction.ChangeIconSignalling;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Messages;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.Lin;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;

namespace ObvaTec.Common.ViewModels
{
    public abstract class BaseViewModel : BaseTextProvidingViewModel
    {
        /// <summary>
        /// Resolves the clock on every read. Before any successful authentication the stored time
        /// is DateTime.MinValue, so the result is a very large span rather than zero.
        /// </summary>
        protected TimeSpan TimeSinceLastSuccessfulAuth
        {
            get { return Mvx.Resolve<IClock>().Now - _timeOfLastSuccessfulAuth; }
        }

        private readonly IMvxReachability _reachability;
        private readonly ICareSamlLoginFactory _careSamlLoginFactory;
        private readonly IAppSettings _appSettings;

        protected IAppSettings AppSettings
        {
            get { return _appSettings; }
        }

        public virtual string Title
        {
            get { return ""; }
        }

        #region Logged User Properties

        public string UserAndServerInfo
        {
            get { return _appSettings.FullName + " @ " + _appSettings.DomainName; }
        }

        public int UserId
        {
            get { return _appSettings.UserId; }
        }

        public string UserNameLogged
        {
            get { return _appSettings.FullName; }
        }

        public string DomainNameLogged
        {
            get { return _appSettings.DomainName; }
        }

        public string ImageProfileUrl
        {
            get
            {
                // The format adds no slash after DomainUrl, so DomainUrl must end in one. With a
                // trailing slash and UserId 42, the URL ends in images/profile/40X40/42.jpg.
                return string.Format("{0}images/profile/40X40/{1}.jpg",
            this._appSettings.DomainUrl,
            this._appSettings.UserId);
            }
        }

        private string _defaultProfileUrl;
        public string DefaultProfileUrl
        {
            get { return _defaultProfileUrl; }
            set
            {
                _defaultProfileUrl = value;
                RaisePropertyChanged(() => DefaultProfileUrl); 
            }
        }

        /// <summary>
        /// DateTime.MinValue marks that no authentication has succeeded yet; AuthenticateAndThen
        /// overwrites it on success.
        /// </summary>
        private DateTime _timeOfLastSuccessfulAuth = DateTime.MinValue;
        /// <summary>
        /// With the MvvmCross messenger, a subscription lasts only while its token is referenced.
        /// Holding the tokens in fields keeps both socket handlers alive for as long as this view
        /// model lives.
        /// </summary>
        private readonly MvxSubscriptionToken _socketOnlineToken;
        private readonly MvxSubscriptionToken _socketOffLineToken;
        private bool _isSubmitting;
        private Message _curMessage;
        private string _validationMessage;
        protected readonly ErrorInteraction _errorInteraction = new ErrorInteraction();
        protected readonly ConfirmInteraction _confirmInteraction = new ConfirmInteraction();
        protected readonly ChangeIconSignalling _changeIconSignalling = new ChangeIconSignalling();

        protected BaseViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
        {
            _reachability = reachability;
            _careSamlLoginFactory = careSamlLoginFactory;
            _appSettings = appSettings;

            //Handle Messages

            var messenger = Mvx.Resolve<IMvxMessenger>();
            // Online messages switch the signalling icon on (true) and offline messages switch it
            // off (false).
            _socketOnlineToken = messenger.Subscribe<SocketOnlineMessage>(message =>
            {
                _changeIconSignalling.Raise(true);
            }, MvxReference.Weak);

            _socketOffLineToken = messenger.Subscribe<SocketOffLineMessage>(message =>
            {
                _changeIconSignalling.Raise(false);
            }, MvxReference.Weak);

        }

        #endregion

        public IErrorInteraction ErrorInteraction
        {
            get { return _errorInteraction; }
        }

        public IConfirmInteraction ConfirmInteraction
        {
            get { return _confirmInteraction; }
        }

        public IChangeIconSignalling ChangeIconSignalling
        {
            get { return _changeIconSignalling; }
        }

        #region Message

        /// <summary>
        /// CurMessage must be set before this call; its Id is passed to the detail view model as
        /// the navigation parameter id.
        /// </summary>
        public void ShowCurrentMessage()
        {
            ShowViewModel<MessageDetailViewModel>(new
            {
                id = _curMessage.Id

            });
        }

        /// <summary>
        /// Backed by the unnotified list in app settings rather than a field. The setter writes
        /// through to the settings and then notifies bindings.
        /// </summary>
        public List<Message> Messages
        {
            get
            {
                return _appSettings.MessagesUnnotified;
            }
            set
            {
                _appSettings.MessagesUnnotified = value;
                RaisePropertyChanged(() => Messages);
            }
        }

        public void UpdateMessageAcknowledged()
        {
            // CurMessage must be non-null. This only marks the in-memory message as acknowledged.
            CurMessage.Acknowledged = 1;
        }

        public Message CurMessage
        {
            get
            {
                return _curMessage;
            }
            set
            {
                _curMessage = value;
                RaisePropertyChanged(() => CurMessage);
            }
        }

        #endregion

        #region Validation Error

        public string ValidationMessage
        {
            get
            {
                return _validationMessage;
            }
            set
            {
                _validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        #endregion

        #region IsSubmitting

        public virtual bool IsSubmitting
        {
            get { return _isSubmitting; }
            set
            {
                _isSubmitting = value;
                RaisePropertyChanged(() => IsSubmitting);
            }
        }

        #endregion

        #region PostingDataCallBack
        /// <summary>
        /// A new delegate is built on each read. IsSubmitting is cleared first, whatever the
        /// result. Success shows the fixed localized confirmation and ignores the message. Failed
        /// shows the message as an error. Offline shows the message as a confirmation. Any other
        /// value only clears IsSubmitting.
        /// </summary>
        protected virtual Action<EnumSuccessNetwork, string> PostCallBack
        {
            get
            {
                return (success, message) =>
                {
                    IsSubmitting = false;
                    if (success == EnumSuccessNetwork.Success)
                    {
                        RaiseOK("", "data_submitted_succesfully".Local());
                    }
                    else if (success == EnumSuccessNetwork.Failed)
                    {
                        RaiseError("", message);
                    }
                    else if (success == EnumSuccessNetwork.Offline)
                    {
                        RaiseOK("", message);
                    }
                };
            }
        }

        /// <summary>
        /// Same mapping as PostCallBack, with the triage colour passed to every prompt. On success,
        /// the server messages are appended after a blank line, below the localized confirmation.
        /// </summary>
        protected virtual Action<EnumSuccessNetwork, string, MvxColor> PostCallBackColor
        {
            get
            {
                return (success, messages, triageColor) =>
                {
                    IsSubmitting = false;
                    if (success == EnumSuccessNetwork.Success)
                    {

                        RaiseOKWithColor("", "data_submitted_succesfully".Local() + " \n\n " + messages, triageColor);
                    }
                    else if (success == EnumSuccessNetwork.Failed)
                    {
                        RaiseErrorWithColor("", messages, triageColor);
                    }
                    else if (success == EnumSuccessNetwork.Offline)
                    {
                        RaiseOKWithColor("", messages, triageColor);
                    }
                };
            }
        }
        #endregion

        public void ResetAppToStart()
        {
            ChangePresentation(new ResetAppToStartHint());
        }

        /// <summary>
        /// A call with three arguments binds to this overload, because the four-parameter overload
        /// would need its default filled in. The onCancel overload is therefore reached only when a
        /// cancel action is passed. Every prompt is raised through InvokeOnMainThread, so network
        /// callbacks on other threads can call these helpers.
        /// </summary>
        protected void RaiseError(string title, string message, Action onOK = null)
        {
            InvokeOnMainThread(() => _errorInteraction.Raise(title, message, onOK));
        }

        protected void RaiseOK(string title, string message, Action onOK = null)
        {
            InvokeOnMainThread(() => _confirmInteraction.Raise(title, message, onOK));
        }

        protected void RaiseError(string title, string message, Action onOK, Action onCancel = null)
        {
            InvokeOnMainThread(() => _errorInteraction.Raise(title, message, onOK, onCancel));
        }

        protected void RaiseOKWithColor(string title, string message, MvxColor color, Action onOK = null)
        {
            InvokeOnMainThread(() => _confirmInteraction.Raise(title, message, color, onOK));
        }

        protected void RaiseErrorWithColor(string title, string message, MvxColor color, Action onOk = null)
        {
            InvokeOnMainThread(() => _errorInteraction.Raise(title, message, color, onOk));
        }

        protected bool CheckReachability(string url)
        {
            // This is a case-sensitive prefix test. Only an absolute http or https URL that parses
            // is reduced to its Host; any other string is passed to the reachability check as
            // given.
            if (url.StartsWith("http:") || url.StartsWith("https:"))
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    url = uri.Host;
                }
            }

            if (_reachability.IsHostReachable(url))
            {
                return true;
            }

            return false;
        }

        #region Network Auth Process (SAML / LIN)

        /// <summary>
        /// Builds the authentication parameters from the stored domain URL, user name and password.
        /// actionOnSuccess must be non-null; actionOnError may be null. actionOnError receives true
        /// only for unreachability, and in that case no prompt is shown. For every other error it
        /// receives false and a prompt follows.
        /// </summary>
        protected void AuthenticateAndThen(Action actionOnSuccess, Action<bool> actionOnError)
        {
            TryAuthenticate(
                new AuthenticationParameters(AppSettings.DomainUrl, new Credentials(AppSettings.UserName, AppSettings.Password)),
                    error =>
                {
                    Mvx.Trace("Auth error {0}", error.ToLongString());

                    // Unreachability is detected by matching the localized text that
                    // TryAuthenticate uses for its network exceptions, so both places must keep
                    // the same key.
                    if (error.Message.Equals("Network unreachable!".Local()))
                    {
                        actionOnError?.Invoke(true);
                        return;
                    }

                    actionOnError?.Invoke(false);

                    if (error is UnauthorizedAccessException)
                    {
                        // TryAuthenticate raises UnauthorizedAccessException only for the
                        // not-authorised login state. Confirming the prompt clears DomainSet and
                        // resets the app to its start screen.
                        RaiseError("", "The session is expired. Please re-login in Settings screen.".Local(), () =>
                        {
                            AppSettings.DomainSet = false;
                            ResetAppToStart();
                        });
                    }
                    else
                    {
                        RaiseError("", error.Message);
                    }
                },
                    (parameters, cookieHeader) =>
                {
                    Mvx.Trace("Auth achieved");

                    var clock = Mvx.Resolve<IClock>();
                    // The auth time and cookie header are stored before actionOnSuccess runs, so
                    // the continuation already sees the new session and a near-zero
                    // TimeSinceLastSuccessfulAuth.
                    _timeOfLastSuccessfulAuth = clock.Now;

                    AppSettings.CookieHeader = cookieHeader;

                    actionOnSuccess.Invoke();
                });
        }

        protected void CheckAuthentication(Action<LoggedInResponse> actionOnSuccess, Action<string> actionOnError)
        {
            // IsAuthenticating stays true until the login service answers. It is cleared before
            // either callback runs.
            IsAuthenticating = true;

            var loginService = Mvx.Resolve<ILoggedInUserService>();
            loginService.GetLogged((success, response) =>
            {
                IsAuthenticating = false;

                // A failed call with a response passes on the server's error text. A failed call
                // without a response falls back to the localized server error.
                if (success)
                {
                    actionOnSuccess.Invoke(response);
                }
                else if (response != null)
                {
                    actionOnError.Invoke(response.Error);
                }
                else
                {
                    actionOnError.Invoke("Server error".Local());
                }
            });
        }

        private ICareSamlLogin _careSamlLogin;

        /// <summary>
        /// The IsAuthenticating getter depends on this backing field, so setting the login also
        /// notifies IsAuthenticating.
        /// </summary>
        private ICareSamlLogin CareSamlLogin
        {
            get { return _careSamlLogin; }
            set
            {
                _careSamlLogin = value;
                RaisePropertyChanged(() => CareSamlLogin);
                RaisePropertyChanged(() => IsAuthenticating);
            }
        }

        private bool _isAuthenticating;

        public bool IsAuthenticating
        {
            // Reads true while a login object is in flight or the flag is set. Setting the flag to
            // false does not end an in-flight login.
            get { return _careSamlLogin != null || _isAuthenticating; }
            set
            {
                _isAuthenticating = value;
                RaisePropertyChanged(() => IsAuthenticating);
            }
        }

        protected void TryAuthenticate(AuthenticationParameters parameters,
            Action<Exception> error, Action<AuthenticationParameters, string> success)
        {
            // Reachability is checked before any login is created. An unreachable domain fails at
            // once with the localized network message and never sets CareSamlLogin.
            var domainUrl = parameters.SafeGetDomainUrl();
            if (!CheckReachability(domainUrl))
            {
                Mvx.Trace("Unreachable:" + domainUrl);
                error.Invoke(new Exception("Network unreachable!".Local()));
                return;
            }

            var login = _careSamlLoginFactory.Create(parameters);
            CareSamlLogin = login;

            // Captured by the handler so that later state changes cannot report again once an
            // error or success has been sent.
            var responseSent = false;

            EventHandler eventHandler = (sender, args) =>
            {
                if (responseSent)
                {
                    return;
                }

                if (login.CurrentState.IsErrorState())
                {
                    responseSent = true;
                    CareSamlLogin = null;
                    var sError = LookupErrorMessage(login.CurrentState);
                    // The not-authorised state becomes UnauthorizedAccessException, which
                    // AuthenticateAndThen treats as an expired session. Other error states
                    // re-check reachability so that a lost network is reported with the network
                    // message rather than the state's text.
                    if (login.CurrentState == CareSamlLoginState.ErrorNotAuthorised)
                    {
                        error.Invoke(new UnauthorizedAccessException(sError));
                    }
                    else if (!CheckReachability(domainUrl))
                    {
                        Mvx.Trace("Unreachable:" + domainUrl);
                        error.Invoke(new Exception("Network unreachable!".Local()));
                    }
                    else
                    {
                        error.Invoke(new Exception(sError));
                    }
                }

                // Clearing CareSamlLogin before the success call lets IsAuthenticating drop to
                // false unless the flag is also set.
                if (login.CurrentState == CareSamlLoginState.Authorised)
                {
                    responseSent = true;
                    CareSamlLogin = null;

                    success.Invoke(parameters, login.CookieHeader);
                }
            };

            // The handler is attached before Start so that a state change raised during Start is
            // still seen.
            login.CurrentStateChanged += eventHandler;

            login.Start();
            Mvx.Trace("Auth started");
        }

        private string LookupErrorMessage(CareSamlLoginState currentState)
        {
            // Pre-auth, login and no-auth-state errors share the server-error text; any state not
            // listed falls to the unknown-error text.
            switch (currentState)
            {
                case CareSamlLoginState.Cancelled:
                    return "Cancelled".Local();
                case CareSamlLoginState.ErrorNotAuthorised:
                    return "Username and Password error".Local(currentState);
                case CareSamlLoginState.ErrorDuringPreAuth:
                case CareSamlLoginState.ErrorDuringLogin:
                case CareSamlLoginState.ErrorNoAuthState:
                    return "Server error".Local(currentState);
                default:
                    return "Unknown error".Local(currentState);
            }
        }
        #endregion

        /// <summary>
        /// Like the other commands here, each read returns a new MvxCommand instance.
        /// </summary>
        public virtual IMvxCommand CommandEndSubmitting
        {
            get
            {
                return new MvxCommand(() =>
                {
                    IsSubmitting = false;
                });
            }
        }

        /// <summary>
        /// Does nothing by default. BaseFormViewModelWithBaseLine overrides it to run this action
        /// and then its visibility check.
        /// </summary>
        public virtual IMvxCommand CommandOnResume
        {
            get
            {
                return new MvxCommand(() =>
                {
                });
            }
        }

        public virtual IMvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Closes this view model through the MvvmCross Close call.
                    Close(this);
                });
            }
        }

        public virtual IMvxCommand CommandGoSettings
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<SettingsViewModel>();
                });
            }
        }
    }
}
