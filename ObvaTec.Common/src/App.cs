/*
 * Initialize runs startup in a fixed order: settings first, then the text services, then the
 * portable services, and the start object last. Only the language objects are built right away;
 * the other services are built when first resolved.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Portable.Services.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.CustomMeasurements;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Time;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common
{
	/// <summary>
	/// The application: registers the portable services that the view models resolve, loads the texts of the chosen
	/// language, restores the settings backup when no site is set, and starts through <see cref="AppStart"/>.
	/// </summary>
	public class App : MvxApplication
	{
		/// <summary>True while one of the app's screens is in front.</summary>
		public static bool isForegroundMode;

		/// <summary>The activity in front, which call and ringtone services run on.</summary>
		public static object CallServiceInstance;

		/// <summary>
		/// Read only when no domain is set.
		/// </summary>
		private readonly string _settingsBackupPath;

		public App(string settingsBackupPath)
		{
			_settingsBackupPath = settingsBackupPath;
		}

		public override void Initialize()
		{
			// IAppSettings is resolved, not registered here, so the platform setup has to register
			// it before Initialize runs.
			var appSettings = Mvx.Resolve<IAppSettings>();
			// The backup is read before the language is taken from the settings, so a restored
			// language takes effect at once.
			if (!appSettings.DomainSet)
				appSettings.ReadBackup(_settingsBackupPath);

			// One builder backs all three text registrations: it is itself the ILanguageControl,
			// and its TextProvider and SimpleText, as they are at this point, are registered
			// beside it.
			var textProviderBuilder = new TextProviderBuilder();
			textProviderBuilder.SetLanguage(appSettings.Language);
			Mvx.RegisterSingleton<ILanguageControl>(textProviderBuilder);
			Mvx.RegisterSingleton<IMvxTextProvider>(textProviderBuilder.TextProvider);
			Mvx.RegisterSingleton<ISimpleText>(textProviderBuilder.SimpleText);
			Mvx.RegisterSingleton<ILanguageService>(new LanguageService());

			// Each of these is constructed on its first Resolve, with its constructor parameters
			// resolved then, so their order here does not matter as long as all are registered
			// before anything resolves them.
			Mvx.LazyConstructAndRegisterSingleton<IEventRepository, DbCSVManager>();
			Mvx.LazyConstructAndRegisterSingleton<IClock, Clock>();
			Mvx.LazyConstructAndRegisterSingleton<ICalendarService, CalendarService>();
			Mvx.LazyConstructAndRegisterSingleton<INotificationScheduler, NotificationScheduler>();
			Mvx.LazyConstructAndRegisterSingleton<INotificationDisplayer, NotificationDisplayer>();
			Mvx.LazyConstructAndRegisterSingleton<ICareSamlLoginFactory, CareSamlLoginFactory>();
			Mvx.LazyConstructAndRegisterSingleton<ICOPDPersistence, COPDPersistence>();
			Mvx.LazyConstructAndRegisterSingleton<ICOPDUploadService, COPDUploadService>();
			Mvx.LazyConstructAndRegisterSingleton<IAudioStoreService, AudioStoreService>();
			Mvx.LazyConstructAndRegisterSingleton<IImageService, ImageService>();
			Mvx.LazyConstructAndRegisterSingleton<ISyncDataService, SyncDataService>();
			Mvx.LazyConstructAndRegisterSingleton<ICareModuleFactory, CareModuleFactory>();
			Mvx.LazyConstructAndRegisterSingleton<ICustomMeasurementService, CustomMeasurementsService>();
			Mvx.LazyConstructAndRegisterSingleton<IModulesService, ModulesService>();
			Mvx.LazyConstructAndRegisterSingleton<IDomainService, DomainService>();
			Mvx.LazyConstructAndRegisterSingleton<ILoggedInUserService, LoggedInUserService>();
			Mvx.LazyConstructAndRegisterSingleton<IEDMeasureService, EDMeasureService>();
			Mvx.LazyConstructAndRegisterSingleton<IEDUserService, EDUserService>();
			Mvx.LazyConstructAndRegisterSingleton<IDeviceDataService, DeviceDataService>();
			Mvx.LazyConstructAndRegisterSingleton<IGitLabService, GitLabService>();
			Mvx.LazyConstructAndRegisterSingleton<IDecisionTreeService, DecisionTreeService>();
			Mvx.LazyConstructAndRegisterSingleton<IMessageService, MessageService>();
			Mvx.LazyConstructAndRegisterSingleton<IPushService, PushService>();
			Mvx.LazyConstructAndRegisterSingleton<IPictureService, PictureService>();
			Mvx.LazyConstructAndRegisterSingleton<IAuthHelper, AuthHelper>();
			Mvx.LazyConstructAndRegisterSingleton<IApplicationGeneralServices, ApplicationGeneralServices>();
			Mvx.LazyConstructAndRegisterSingleton<ICallCenterService, CallCenterService>();

			// Registered last, so every service above is available when the start object starts.
			RegisterAppStart(new AppStart());
		}
	}
}
