namespace ObvaTec.Common.ViewModels
{
    using System;
    using System.Collections.Generic;
    using ObvaTec.Common.Model;
    using ObvaTec.Common.Model.VideoMeeting;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Saml;
    using ObvaTec.Common.Services.VideoMeeting;
    using ObvaTec.Common.Services.VideoMeeting.Interfaces;
    using ObvaTec.Common.Utils;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.Network.Reachability;
    using System.Linq;
    using Cirrious.CrossCore;
    
    
    public class VideoMeetingListModuleViewModel : BaseViewModel
    {
        private IVideoMeetingApp _videoMeetingApp;

        /// <summary>
        /// The _users list.
        /// </summary>
        private List<OnlineUser> _usersList;

        /// <summary>
        /// The _all user list.
        /// </summary>
        private List<OnlineUser> _allUserList;

        /// <summary>
        /// The _is loading.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// The _key word.
        /// </summary>
        private string _keyword;

        /// <summary>
        /// The _current user id.
        /// </summary>
        private string _currentUserId;
        
        
        public VideoMeetingListModuleViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            this._allUserList = new List<OnlineUser>();
            this._videoMeetingApp = Mvx.GetSingleton<IVideoMeetingApp>();
        }

        /// <summary>
        /// Init the specified userId.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        public void Init(string userId)
        {
            this._currentUserId = userId;
        }
        
        /// <summary>
        /// Gets or sets the users list.
        /// </summary>
        /// <value>The users list.</value>
        public List<OnlineUser> UsersList
        {
            get
            {
                return this._usersList;
            }

            set
            {
                this._usersList = value;
                this.RaisePropertyChanged(() => this.UsersList);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading or authenticating.
        /// </summary>
        /// <value><c>true</c> if this instance is loading or authenticating; otherwise, <c>false</c>.</value>
        public bool IsLoadingOrAuthenticating
        {
            get
            {
                return this._isLoading;
            }

            set
            {
                this._isLoading = value;
                this.RaisePropertyChanged(() => this.IsLoadingOrAuthenticating);
            }
        }

        /// <summary>
        /// Gets or sets the key word to search.
        /// </summary>
        /// <value>The key word.</value>
        public string KeyWord
        {
            get
            {
                return this._keyword;
            }

            set
            {
                this._keyword = value;
                this.RaisePropertyChanged(() => this.KeyWord);
                if (this._allUserList != null)
                {
                    if (this._keyword.Equals(string.Empty))
                    {
                        this.UsersList = this._allUserList.ToArray().ToList();
                    }
                    else
                    {
                        var userFilter = this._allUserList.Where(x => x.FullName.OptionalString().ToLower().Contains(this._keyword.ToLower())).ToList();
                        this.UsersList = userFilter;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets the command select item.
        /// </summary>
        /// <value>The command select item.</value>
        public IMvxCommand CommandSelectItem
        {
            get
            {
                return new MvxCommand<OnlineUser>(user =>
                    {
                        this._videoMeetingApp.CallTo(user.UserId.ToString(), user.Username, user.FullName, true);
                    });
            }
        }

        /// <summary>
        /// Gets the command on resume.
        /// </summary>
        /// <value>The command on resume.</value>
        public override IMvxCommand CommandOnResume
        {
            get
            {
                return new MvxCommand(() =>
                {
                    this.ForceReloadCommand.Execute();
                });
            }
        }

        /// <summary>
        /// Gets the force reload command.
        /// </summary>
        /// <value>The force reload command.</value>
        public IMvxCommand ForceReloadCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    this.IsLoadingOrAuthenticating = true;
                    var userFilter = this._videoMeetingApp.OnlineUsers;
                    
                    userFilter.Remove(userFilter.FirstOrDefault(x => x.UserId == this.AppSettings.UserId));
                    this._allUserList = userFilter;
                    this.UsersList = userFilter;
                    this.IsLoadingOrAuthenticating = false;
                });
            }
        }
    }
}
