/*
 * Presents the audio file list read from the event repository and tracks which entry is selected
 * for playback. The list is read once at construction and again whenever the base class's
 * AudioFileUpdate callback is invoked. Choosing a file through PlayCommand sets CurrentFile, whose
 * setter derives CurrentFileName, and StopCommand and CancelCommand clear it. IsPlayingAudio
 * drives IsImageFile to its opposite, and a PropertyChanged handler turns changes to IsLoading or
 * IsAuthenticating into notifications for the combined IsLoadingOrAuthenticating flag.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.PictureChooser;


namespace ObvaTec.Common.ViewModels
{
    public class AudioListViewModel : SyncViewModel
    {
        private readonly IEventRepository _eventRepository;
        public AudioListViewModel(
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
            // Every later list reload uses this repository, which is resolved from the Mvx
            // container.
            _eventRepository = Mvx.Resolve<IEventRepository>();
            AudioFiles = _eventRepository.GetAudioFileDescriptions();
            _audioStoreService = audioStoreService;
            // The callback assigns a whole new list instead of changing the existing one, because
            // only an assignment makes the AudioFiles setter notify bound views.
            AudioFileUpdate = () => { AudioFiles = _eventRepository.GetAudioFileDescriptions(); };
            // The view model subscribes to its own notifications so that the computed
            // IsLoadingOrAuthenticating can be announced again (see OnLoadingStateChanged).
            PropertyChanged += OnLoadingStateChanged;
        }

        private List<AudioFileDescription> _audioFiles;

        /// <summary>
        /// Only assigning a new list notifies bindings. Adding items to or removing items from the
        /// current list raises nothing.
        /// </summary>
        public List<AudioFileDescription> AudioFiles
        {
            get { return _audioFiles; }
            set
            {
                _audioFiles = value;
                RaisePropertyChanged(() => AudioFiles);
            }
        }

        public override string Title
        {
            get { return "Audio".Local(); }
        }

        public IMvxCommand PlayCommand
        {
            // A new command is built each time this property is read. The bound item becomes
            // CurrentFile, and the CurrentFile setter fills in CurrentFileName.
            get { return new MvxCommand<AudioFileDescription>((file) => { CurrentFile = file; }); }
        }
        
        public IMvxCommand StopCommand
        {
            get {
                return new MvxCommand(() =>
                {
                    CurrentFile = null;
                });
            }
        }
        /// <summary>
        /// This works as a two-stage back. If a file is selected, the first press only deselects it
        /// and clears IsImageFile. If nothing is selected, the view model closes itself.
        /// </summary>
        public override IMvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (CurrentFile != null)
                    {
                        CurrentFile = null;
                        IsImageFile = false;
                    }
                    else
                    {
                        this.Close(this);
                    }
                });
            }
        }

		public IMvxCommand ForceReloadCommand
		{
			get
			{
				return new MvxCommand(() =>
				                      {
					ReloadData( forceRemoteReload: true );
				});
			}
		}

        private AudioFileDescription _currentFile;

        public AudioFileDescription CurrentFile
        {
            get { return _currentFile; }
            set
            {
                _currentFile = value;
                // CurrentFileName is set before CurrentFile raises its notification, so a listener
                // on CurrentFile already sees the matching path. A null file also clears the name.
                if (_currentFile != null)
                {
                    CurrentFileName = _currentFile.LocalFilePath().ToFullLocalFilePath();
                }
                else
                {
                    CurrentFileName = null;
                }
                RaisePropertyChanged(() => CurrentFile);
            }
        }

        private string _currentFileName;

        public string CurrentFileName
        {
            get { return _currentFileName; }
            set
            {
                _currentFileName = value;
                RaisePropertyChanged( () => CurrentFileName);
            }
        }

        private bool _isPlayingAudio;

        public bool IsPlayingAudio
        {
            get { return _isPlayingAudio; }
            set
            {
                _isPlayingAudio = value;
                // The two flags are kept opposite: starting playback turns IsImageFile off, and
                // stopping it turns IsImageFile on. Setting IsImageFile directly does not change
                // IsPlayingAudio.
                IsImageFile = !value;
                RaisePropertyChanged(() => IsPlayingAudio);
            }
        }

        private bool _IsImageFile;

        public bool IsImageFile
        {
            get { return _IsImageFile; }
            set
            {
                _IsImageFile = value;
                RaisePropertyChanged(() => IsImageFile);
            }
        }

        /// <summary>
        /// This property has no setter or backing field, so it never raises its own notification.
        /// OnLoadingStateChanged raises it when either source property changes.
        /// </summary>
        public bool IsLoadingOrAuthenticating
        {
            get
            {
                return IsLoading || IsAuthenticating;
            }
        }

        void OnLoadingStateChanged (Object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch(args.PropertyName)
            {
                // The cases match literal property names. For example, if IsAuthenticating changes
                // from false to true while IsLoading is false, a notification is raised and the
                // getter then returns true. Renaming either property would silently stop these
                // updates.
                case "IsLoading":
                case "IsAuthenticating":
                    RaisePropertyChanged( () => IsLoadingOrAuthenticating);
                    break;
            }
        }
    }
}
