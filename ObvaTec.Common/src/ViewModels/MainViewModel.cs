/*
 * Drives the calendar screen on top of SyncViewModel and decides when data is reloaded and whether
 * the reload is forced. When the view appears, it subscribes to OnReloadData and runs
 * CheckForReloadRequestedCommand. That command forces a server reload once if the app settings
 * request it, and otherwise does a normal reload. When the view disappears, it unsubscribes.
 * Reload events are moved onto the main thread before ReloadData(false) is called. A
 * PropertyChanged handler turns changes of IsLoading or IsAuthenticating into a notification for
 * the combined IsLoadingOrAuthenticating flag.
 */
using System;

using Cirrious.MvvmCross.ViewModels;

using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;

namespace ObvaTec.Common.ViewModels
{
	using System.ComponentModel;

	public class MainViewModel : SyncViewModel
	{
        public MainViewModel (IEventRepository dbManager
            , ICalendarService calendarService
            , IAppSettings appSettings
            , IClock clock
            , INotificationScheduler notificationScheduler
            , INotificationDisplayer notificationDisplayer
            , Cirrious.MvvmCross.Plugins.Network.Reachability.IMvxReachability reachability
            , Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger
			, ICareSamlLoginFactory careSamlLoginFactory
			, ICOPDPersistence copdPersistence
			, IAudioStoreService audioStoreService
			, ISyncDataService syncDataService
			):
			base (dbManager, calendarService, appSettings, clock, notificationScheduler, notificationDisplayer, reachability, 
				messenger, careSamlLoginFactory, copdPersistence, audioStoreService,
				syncDataService) 
		{
			// Subscribing to its own PropertyChanged lets the derived IsLoadingOrAuthenticating
			// flag notify whenever either input property notifies.
			PropertyChanged += sw;
		}

		public override string Title
		{
			get {
				return LanguageExtensions.Local ("Calendar");
			}
		}

		void MainViewModelOnReloadData(object sender, System.EventArgs e)
		{
			InvokeOnMainThread (() => {
				ReloadData(false);
			});
		}

        public IMvxCommand ShowReminderCommand
        {
            get { return new MvxCommand<Event>((Event e) => {
                ShowViewModel<ReminderViewModel>(new { id = e.Id });
            });}
        }
        public IMvxCommand ForceReloadCommand { get { return new MvxCommand(() => ReloadData(true)); } }

		public IMvxCommand CheckForReloadRequestedCommand 
		{ get { return new MvxCommand(() => {
				if (_appSettings.RequireReloadFromServer) {
					
					// The flag is cleared before reloading, so the forced reload happens once per
					// request rather than on every later appearance.
					_appSettings.RequireReloadFromServer = false;
					ReloadData (true);

				} else 	ReloadData (false);
			}); } 
		}

		public bool IsLoadingOrAuthenticating {
			get {
				return IsLoading || IsAuthenticating;
			}
		}

		public IMvxCommand OnViewAppearCommand 
		{ get { return new MvxCommand(DoOnViewAppear); } }

		void DoOnViewAppear()
		{
			OnReloadData += MainViewModelOnReloadData;
			CheckForReloadRequestedCommand.Execute ();
		}

		public IMvxCommand OnViewDisappearCommand 
		{ get { return new MvxCommand(() => {
				// This removal balances the subscription in DoOnViewAppear. Each appearance adds
				// the handler again, so without it every extra appearance would add one more
				// ReloadData call per event.
				OnReloadData -= MainViewModelOnReloadData;
			}); } 
		}

		void sw (object sender, PropertyChangedEventArgs args)
		{
			switch (args.PropertyName) {
			case "IsLoading":
			case "IsAuthenticating":
				RaisePropertyChanged (() => IsLoadingOrAuthenticating);
				break;
			}
		}
	}	
}
