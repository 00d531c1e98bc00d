using System;
using System.Globalization;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Platform;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Location.Droid;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common;
using ObvaTec.Common.Portable.Services;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Security;
using ObvaTec.Common.Services.Sound;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Analytics;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.Services;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.ValueConverters;
using ObvaTec.Droid.VideoMeeting;
using ObvaTec.Shared.Utils;
using static ObvaTec.Shared.Utils.RestHelper;
using Java.Lang;
using Thread = System.Threading.Thread;

namespace ObvaTec.Droid
{
	public class Setup : MvxAndroidSetup
	{
		public Setup(Context applicationContext) : base(applicationContext)
		{
		}

		public static void AndroidEnvironmentUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
		{
			if (e.Exception.GetType() != typeof(EndApplicationException))
			{
			}
		}

		/// <summary>
		/// <para>Registers the services.</para>
		/// <para>Registers all services in the common project so they can be used later on if necessary</para>
		/// </summary>
		protected override void InitializePlatformServices()
		{
			var lifetimeMonitor = new CareAndroidLifetimeMonitor();
			Mvx.RegisterSingleton(lifetimeMonitor as IMvxAndroidActivityLifetimeListener);
			Mvx.RegisterSingleton(lifetimeMonitor as IMvxAndroidCurrentTopActivity);
			Mvx.RegisterSingleton(lifetimeMonitor as IMvxLifetime);
			Mvx.RegisterSingleton(lifetimeMonitor as ILifetime);
			Mvx.RegisterSingleton(lifetimeMonitor as INotificationRouter);
			Mvx.RegisterSingleton<IHttpRequestTools>(new HttpRequestTools());
			Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);

			var resultSink = new MvxIntentResultSink();
			Mvx.RegisterSingleton<IMvxIntentResultSink>(resultSink);
			Mvx.RegisterSingleton<IMvxIntentResultSource>(resultSink);
			Mvx.RegisterSingleton<IMvxSingleViewModelCache>(new MvxSingleViewModelCache());
			Mvx.RegisterSingleton<IInsightsService>(new InsightsServiceDroid());
			Mvx.RegisterSingleton<IUpdateServiceApp>(new UpdateAppServiceDroid());
			Mvx.RegisterSingleton<IWebCareService>(new DroidWebCareService());
			Mvx.RegisterSingleton<ILoggingService>(new LoggingDroidService());
			Mvx.RegisterSingleton<IGeneralUtils>(new GeneralDroidUtils());
			Mvx.RegisterSingleton<ISecurityService>(new SecurityService());
			Mvx.RegisterSingleton<IRingtoneService>(new RingtoneService());
			Mvx.RegisterSingleton<IApplicationService>(new ApplicationServiceDroid());
			Mvx.RegisterSingleton<IVideoMeetingApp>(VideoMeetingApp.Instance);

			Thread.CurrentThread.CurrentCulture = new CultureInfo("en");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");

			InitializeHelp();

			Mvx.GetSingleton<ILoggingService>().StartLogging();
		}

		private void InitializeHelp()
		{
			Mvx.RegisterSingleton<IHelpService>(new HelpService());
			Mvx.RegisterSingleton<IHelpFactoryService>(new HelpFactoryService());
#if DEBUG
			if ((int)global::Android.OS.Build.VERSION.SdkInt >= 19)
			{
				global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
			}
#endif
		}

		protected override void InitializeFirstChance()
		{
			base.InitializeFirstChance();
			Mvx.ConstructAndRegisterSingleton<IAudioPaths, AndroidAudioPaths>();

			var storage = new DroidStorage(ApplicationContext);
			var applicationSettingsService = new AppSettings(storage, new SecurityService());

			Mvx.RegisterSingleton<IStorage>(storage);
			Mvx.RegisterSingleton<IAppSettings>(applicationSettingsService);

			Mvx.RegisterSingleton<IServerService>(new ServerService());

			var reachability = new ReachabilityEx();
			Mvx.RegisterSingleton<IReachabilityEx>(reachability);

			Mvx.RegisterSingleton<ICookieInserter>(new CookieInserter(applicationSettingsService));
			Mvx.RegisterSingleton<IJsonSerializer>(new NewtonsoftJsonSerializer());
			Mvx.RegisterSingleton<IRestHelper>(new RestHelper());

			Mvx.RegisterSingleton<IAudioPlayFactory>(new AudioPlayFactory());

			Mvx.RegisterSingleton<INotificationBadge>(new MockNotificationBadge());
			Mvx.RegisterSingleton<INotificationRegistry>(new DroidNotificationRegistry());
			Mvx.RegisterSingleton<IMvxLocationWatcher>(new MvxAndroidLocationWatcher());

			Mvx.RegisterSingleton<IMvxReachability>(reachability);
			Mvx.RegisterSingleton<ICropImageService>(new DroidCropImageService());
		}

		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			var carePresenter = new CarePresenter();
			Mvx.RegisterSingleton<ICarePresenter>(carePresenter);
			return carePresenter;
		}

		protected override Cirrious.MvvmCross.ViewModels.IMvxApplication CreateApp()
		{
			return new App(System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "settingsBackup.txt"));
		}

		/// <summary>
		/// Register custom bindings
		/// </summary>
		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("Yes", view => new YesDrawableTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("No", view => new NoDrawableTargetBinding(view));

			registry.RegisterCustomBindingFactory<Android.Widget.EditText>("hint", view => new HintEditTextTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Views.View>("BackColor", view => new BackgroundColorTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.EditText>("TextColor", view => new TextColorTargetBinding(view));

			registry.RegisterCustomBindingFactory<Android.Views.View>("Visibility", view => new ViewVisibilityTargetBinding(view));

			registry.RegisterCustomBindingFactory<MvxImageViewBase64>("Base64Image", view => new Base64ImageTargetBinding(view));
			registry.RegisterCustomBindingFactory<MvxImageViewBase64>("Url", view => new UrlImageTargetBinding(view));
			registry.RegisterCustomBindingFactory<MvxImageViewBase64>("Id", view => new IdImageTargetBinding(view));

			registry.RegisterCustomBindingFactory<MvxImageViewCOPDStep>("IsSelected", view => new IsSelectedImageTargetBinding(view));

			registry.RegisterCustomBindingFactory<Android.Widget.ImageView>("DrawableSource", view => new DrawableSourceTargetBinding(view));
			registry.RegisterCustomBindingFactory<LinearLayoutOutlined>("RoundBackColor", view => new LinearLayoutOutlinedBackgroundColorTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("Sending", view => new SendingTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("EnabledButton", view => new EnabledTargetBinding(view));
			registry.RegisterCustomBindingFactory<Android.Widget.Button>("PrepareToCall", view => new PrepareToCallTargetBinding(view));

			base.FillTargetFactories(registry);
		}
	}
}
