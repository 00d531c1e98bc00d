/*
 * Backs the message list screen and reuses SyncViewModel's loading and reload logic. Selecting a
 * message marks it as read through the sync service only when its Acknowledged value is not 0. It
 * then navigates to MessageDetailViewModel with the message id. Reading CommandOnResume flags the
 * app settings to require a reload from the server, and two commands force a remote reload.
 */
using System;
using ObvaTec.Common.Interaction.ManualInput;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Model;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.PictureChooser;

namespace ObvaTec.Common.ViewModels
{
    public class MessageListViewModel : SyncViewModel
    {
        private readonly ManualInputInteraction _manualInputInteraction = new ManualInputInteraction();

        public MessageListViewModel(
            IEventRepository dbManager,
            ICalendarService calendarService,
            IAppSettings appSettings,
            IClock clock,
            INotificationScheduler notificationScheduler,
            INotificationDisplayer notificationDisplayer,
            IMvxReachability reachability,
            IMvxMessenger messenger,
            ICareSamlLoginFactory careSamlLoginFactory,
            ICOPDPersistence copdPersistence,
            IAudioStoreService audioStoreService,
            ISyncDataService syncDataService)
            : base(dbManager, calendarService, appSettings, clock,
                notificationScheduler, notificationDisplayer,
                reachability, messenger, careSamlLoginFactory, copdPersistence, audioStoreService, syncDataService)
        {
            PropertyChanged += OnLoadingStateChanged;
        }

        public override string Title
        {
            get { return "Messages".Local(); }
        }

        public IMvxCommand ShowMessageCommand
        {
            get
            {
                return new MvxCommand<Message>((m) =>
                {
                    // Only mark as read messages that has been notified. Before they haven't been notified
                    if (m.Acknowledged != 0)
                    {
                        _syncDataService.MarkReadMessage(m);
                    }

                    // The id property of the anonymous object is matched by name to the int
                    // parameter of MessageDetailViewModel.Init, so renaming either side stops the
                    // message from loading.
                    this.ShowViewModel<MessageDetailViewModel>(new { id = m.Id });
                });
            }
        }

		public IMvxCommand ForceReloadCommand
		{
			get
			{
				return new MvxCommand(() => ReloadData( forceRemoteReload: true ));
			}
		}

		public override IMvxCommand CommandOnResume
		{
			get
			{
				// This is a side effect of reading the property: every access sets
				// RequireReloadFromServer, even if the returned command is never executed.
				_appSettings.RequireReloadFromServer = true;

				return base.CommandOnResume;
			}
		}

		public IMvxCommand CheckForReloadRequestedCommand
		{
			get
			{
				// This performs the same forced remote reload as ForceReloadCommand and does not
				// check RequireReloadFromServer itself.
				return new MvxCommand(() => ReloadData( forceRemoteReload: true ));
			}
		}

        /// <summary>
        /// This value is computed from two base properties. Because it has no setter,
        /// OnLoadingStateChanged announces its changes.
        /// </summary>
        public bool IsLoadingOrAuthenticating
        {
            get
            {
                return IsLoading || IsAuthenticating;
            }
        }

        /// <summary>
        /// The same interaction instance is returned on every read, so the view can subscribe to it
        /// once.
        /// </summary>
        public IManualInputInteraction ManualInputInteraction
        {
            get
            {
                return _manualInputInteraction;
            }
        }

        /// <summary>
        /// This is the same string-matched relay as in the audio list. A change to IsLoading or
        /// IsAuthenticating raises IsLoadingOrAuthenticating, and other property names are ignored.
        /// </summary>
        void OnLoadingStateChanged (Object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch(args.PropertyName)
            {
                case "IsLoading":
                case "IsAuthenticating":
                    RaisePropertyChanged( () => IsLoadingOrAuthenticating);
                    break;
            }
        }
    }
}
