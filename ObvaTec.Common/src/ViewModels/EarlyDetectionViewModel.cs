/*
 * Shows the citizens fetched by the sync service, filtered by a search keyword, and marks which of
 * them can currently be reached by video call. AllUsersList holds every fetched citizen and
 * UsersList the filtered view; both lists share the same UserBaseline objects, so flags that
 * UpdateCallOnline sets on AllUsersList also show in UsersList. UpdateCallOnline runs after a
 * fetch, on each NewUsersOnline message, and when CommandUpdateOnlineUser finds no connection.
 * Selecting a citizen navigates to AttentionCitizenListViewModel with that citizen's details, and
 * CommandCall starts a video call to a citizen marked online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Common.Utils;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Common.ViewModels
{
    /// <summary>
    /// View Model For Early Detection List Users To Forms
    /// </summary>
    public class EarlyDetectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Event Repository
        /// </summary>
        private readonly IEventRepository _eventRepository;
        /// <summary>
        /// Sync Data Services
        /// </summary>
        private readonly ISyncDataService _syncDataService;
        /// <summary>
        /// App Settings
        /// </summary>
        private readonly IAppSettings _appSettings;
        /// <summary>
        /// Implementation of <see cref="IVideoMeetingApp"/>
        /// </summary>
        private readonly IVideoMeetingApp _videoMeetingApp;
        /// <summary>
        /// Mvvm messenger service
        /// </summary>
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Implementation of <see cref="IReachabilityEx" />
        /// </summary>
        private readonly IReachabilityEx _reachAbility;
        /// <summary>
        /// Subscription token for online users messages
        /// </summary>
        private readonly MvxSubscriptionToken _newUsersOnlineToken;
        /// <summary>
        /// Check if ViewModel state is loading, if true then is not possible to select items in list
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Complete List Of Users
        /// </summary>
        private List<UserBaseline> _allUsersList;
        /// <summary>
        /// Users To Show List
        /// </summary>
        private List<UserBaseline> _usersList;
        /// <summary>
        /// List of managed Citizens
        /// </summary>
        private List<string> _managedUsers;

        /// <summary>
        /// The Early detection view model constructor
        /// </summary>
        /// <param name="reachability"></param>
        /// <param name="careSamlLoginFactory"></param>
        /// <param name="appSettings"></param>
        /// <param name="eventRepository"></param>
        /// <param name="userService"></param>
        /// <param name="syncDataService"></param>
        public EarlyDetectionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings, IEventRepository eventRepository, IEDUserService userService, ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            // The reachability extension, video meeting app and messenger come from the Mvx
            // container rather than from constructor parameters.
            _reachAbility = Mvx.GetSingleton<IReachabilityEx>();
            _eventRepository = eventRepository;
            _syncDataService = syncDataService;
            _appSettings = appSettings;
            _videoMeetingApp = Mvx.GetSingleton<IVideoMeetingApp>();
            _messenger = Mvx.Resolve<IMvxMessenger>();
            // The token is kept in a field because a weak MvvmCross subscription ends once its
            // token is no longer referenced; each NewUsersOnline message re-marks the online
            // users.
            _newUsersOnlineToken = _messenger.Subscribe<NewUsersOnline>(sender => { UpdateCallOnline(); }, MvxReference.Weak);
        }

        /// <summary>
        /// Get is View Model is loading content
        /// </summary>
        public bool IsLoadingOrAuthenticating
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoadingOrAuthenticating);
            }
        }

        public bool IsAdmin
        {
            get { return _appSettings.IsAdmin; }
        }

        /// <summary>
        /// Override base view model title
        /// </summary>
        public override string Title
        {
            get { return "earlydetection".Local(); }
        }

        /// <summary>
        /// Command that is executed when Button select a user from list
        /// </summary>
        public IMvxCommand SelectedItemCommand
        {
            // A new command is built on every get; UpdateCallOnline assigns it to each element's
            // CommandClickElement.
            get { return new MvxCommand<UserBaseline>(ShowFormFor); }
        }

        public void ShowFormFor(UserBaseline _currentUser)
        {
          // MvvmCross passes these anonymous-object properties as navigation parameters, matched
          // by name to the target view model's Init arguments.
          ShowViewModel<AttentionCitizenListViewModel>(new {
                userid = _currentUser.Id,
                userName = _currentUser.fullname,
                sex = _currentUser.Sex,
                image = _currentUser.Image
            });
        }

        /// <summary>
        /// Command that is executed when needed to save current users data in DB
        /// </summary>
        public IMvxCommand CommandSaveData
        {
            // Saves the full list rather than the filtered one, so users hidden by the current
            // search are included.
            get { return new MvxCommand(() => _eventRepository.UpdateUsersData(AllUsersList)); }
        }

        /// <summary>
        /// Element to search
        /// </summary>
        private string _keyword = string.Empty;
        public string KeyWord
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                RaisePropertyChanged(() => KeyWord);
                // Before the first fetch AllUsersList is null, so the keyword is only stored here
                // and is applied later when CommandGetCitizens or ForceReloadCommand loads users.
                if (AllUsersList != null)
                {
                    if (_keyword.Equals(""))
                    {
                        // An empty keyword shows every user in fetch order as a separate list
                        // instance, whereas SearchElements would sort by name.
                        UsersList = AllUsersList.ToArray().ToList();
                    }
                    else
                    {
                        var users = SearchElements(value);
                        UsersList = users;
                    }
                }
            }
        }

        public List<UserBaseline> AllUsersList
        {
            get { return _allUsersList; }
            set
            {
                _allUsersList = value;
                RaisePropertyChanged(() => AllUsersList);
            }
        }

        public List<UserBaseline> UsersList
        {
            get { return _usersList; }
            set
            {
                _usersList = value;
                RaisePropertyChanged(() => UsersList);
            }
        }

        public List<string> ManagedUsers
        {
            get { return _managedUsers; }
            set
            {
                _managedUsers = value;
                RaisePropertyChanged(() => ManagedUsers);
            }
        }

        /// <summary>
        /// Command that is executed to get all Users From API
        /// </summary>
        public IMvxCommand CommandGetCitizens
        {
            get
            {
                return new MvxCommand(() =>
                {
                    _appSettings.RestoreVideoCallSetting();
                    _syncDataService.GetCitizens(users =>
                    {
                        // An empty result keeps the previous lists and only raises an error. A
                        // non-empty result replaces both lists and applies the current keyword; an
                        // empty keyword matches every user because Contains("") is true, so the
                        // list is then just sorted by name.
                        if (users.Count > 0)
                        {
                            AllUsersList = users;
                            UsersList = SearchElements(_keyword);
                            UpdateCallOnline();
                            RaiseAllPropertiesChanged();
                        }
                        else
                        {
                            _errorInteraction.Raise("", "fetch_citizens_error".Local());
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Command that is executed to update Call Online List
        /// </summary>
        public IMvxCommand CommandUpdateOnlineUser
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Acts only when offline: the online list is cleared so that every citizen
                    // loses the call option. When a connection exists, this command does nothing.
                    if (!_reachAbility.HasInternetConnection)
                    {
                        _videoMeetingApp.OnlineUsers.Clear();
                        UpdateCallOnline();
                    }
                });
            }
        }

        /// <summary>
        /// Function that is executed to update List Call Online
        /// </summary>
        private void UpdateCallOnline()
        {
            // There is nothing to mark before the first successful fetch.
            if (AllUsersList == null)
            {
                return;
            }
            // Every user is reset to not callable first, so users who went offline since the last
            // update lose the flag.
            foreach (UserBaseline element in AllUsersList)
            {
                element.CommandClickElement = SelectedItemCommand;
                element.isOnlineToCall = false;
            }
            foreach (OnlineUser citizenConnected in _videoMeetingApp.OnlineUsers)
            {
                // Matching compares the citizen Id with the online entry's UserId. Online entries
                // without a fetched citizen are ignored, and if several citizens share an Id, only
                // the first is marked.
                var user = AllUsersList.FirstOrDefault(x => x.Id == citizenConnected.UserId);
                if (user != null)
                {
                    user.isOnlineToCall = true;
                    user.CommandCall = CommandCall;
                    // The user name comes from the online entry, and it is what CommandCall passes
                    // to CallTo.
                    user.UserName = citizenConnected.Username;
                }
            }
            // The per-item changes are followed by a full refresh so that bound views re-read
            // every property.
            RaiseAllPropertiesChanged();
        }

        public IMvxCommand ForceReloadCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    IsLoadingOrAuthenticating = true;
                    AppSettings.CitizensChange = true;
                    _syncDataService.GetCitizens(users =>
                    {
                        if (users.Count > 0)
                        {
                            AllUsersList = users;
                            UsersList = SearchElements(KeyWord);
                            RaiseAllPropertiesChanged();
                        }
                        else
                        {
                            _errorInteraction.Raise("", "fetch_citizens_error".Local());
                        }
                        // Unlike CommandGetCitizens, online marking and clearing the loading flag
                        // also run when no users arrive, so the loading state always ends inside
                        // the callback.
                        UpdateCallOnline();
                        IsLoadingOrAuthenticating = false;
                    });
                });
            }
        }

        public IMvxCommand CommandCall
        {
            get
            {
                return new MvxCommand<UserBaseline>(user =>
                {
                    // Only elements that UpdateCallOnline marked online receive this command, so
                    // calls go to users matched in OnlineUsers.
                    _videoMeetingApp.CallTo(user.Id.ToString(), user.UserName, user.fullname, true);
                }
                );
            }
        }

        private List<UserBaseline> SearchElements(string textSearch)
        {
            // Names match case-insensitively and cpr values case-sensitively, and the results are
            // sorted ascending by fullname. For example, keyword "an" matches fullname "Hanne",
            // and keyword "12" matches any cpr containing "12".
            return AllUsersList.Where(x => x.fullname.OptionalString().ToLower().Contains(textSearch.ToLower())
                                           || x.cpr.OptionalString().Contains(textSearch)).OrderBy(x => x.fullname).ToList();
        }

    }
}
