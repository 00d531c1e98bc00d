// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.*.Droid): the Android parts of the plugins the app loads (file store, assets, reachability, picture chooser). Own code written from the callers.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.Plugins.PictureChooser;
using Cirrious.MvvmCross.Plugins.ResourceLoader;

namespace Cirrious.MvvmCross.Plugins.File.Droid
{
	/// <summary>The file store on the app's files folder.</summary>
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<IMvxFileStore>(new MvxAndroidFileStore(Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.FilesDir.AbsolutePath));
		}
	}

	/// <summary>An absolute path is one on the device: /sdcard/... is its external storage.</summary>
	public class MvxAndroidFileStore : MvxFileStore
	{
		public MvxAndroidFileStore(string root) : base(root) { }

		public override string NativePath(string path) => new Java.IO.File(base.NativePath(path)).Path;
	}
}

namespace Cirrious.MvvmCross.Plugins.ResourceLoader.Droid
{
	/// <summary>Resources read from the app's Assets folder.</summary>
	public class MvxAndroidResourceLoader : IMvxResourceLoader
	{
		public bool ResourceExists(string resourcePath)
		{
			try
			{
				using (Assets.Open(resourcePath))
					return true;
			}
			catch (Java.IO.IOException)
			{
				return false;
			}
		}

		public string GetTextResource(string resourcePath)
		{
			using (var reader = new StreamReader(Assets.Open(resourcePath)))
				return reader.ReadToEnd();
		}

		private static Android.Content.Res.AssetManager Assets
		{
			get { return Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.Assets; }
		}
	}

	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxAndroidResourceLoader());
		}
	}
}

namespace Cirrious.MvvmCross.Plugins.Network.Droid
{
	/// <summary>A host is reachable when the device has a connected network and the host name resolves.</summary>
	public class MvxReachability : IMvxReachability
	{
		public bool IsHostReachable(string host)
		{
			if (string.IsNullOrWhiteSpace(host))
				return false;
			var manager = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.GetSystemService(Context.ConnectivityService) as Android.Net.ConnectivityManager;
			var network = manager == null ? null : manager.ActiveNetworkInfo;
			if (network == null || !network.IsConnected)
				return false;
			try
			{
				return System.Net.Dns.GetHostAddresses(host).Length > 0;
			}
			catch (System.Net.Sockets.SocketException)
			{
				return false;
			}
		}
	}

	/// <summary>Registers IMvxReachability unless the app registered its own before the plugins ran.</summary>
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			if (!Mvx.CanResolve<IMvxReachability>())
				Mvx.RegisterSingleton<IMvxReachability>(new MvxReachability());
		}
	}

	/// <summary>The library's resource ids, which the app's generated Resource class assigns.</summary>
	public partial class Resource
	{
		public partial class String
		{
			public static int ApplicationName;
			public static int Hello;
		}
	}
}

namespace Cirrious.MvvmCross.Plugins.PictureChooser.Droid
{
	/// <summary>
	/// Starts the camera from the top activity with a file to write to, and completes when the activity result reaches the
	/// intent-result sink: the picture's bytes, or null when cancelled.
	/// </summary>
	public class MvxImagePickerTask : IMvxPictureChooserTask
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
		private static int _nextRequestCode = 0x3000;

		public Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality)
		{
			var completion = new TaskCompletionSource<Stream>();
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var file = new Java.IO.File(activity.CacheDir, "picture-" + Guid.NewGuid().ToString("N") + ".jpg");
			var requestCode = System.Threading.Interlocked.Increment(ref _nextRequestCode);
			var source = Mvx.Resolve<IMvxIntentResultSource>();
			EventHandler<MvxIntentResultEventArgs> handler = null;
			handler = (sender, result) =>
			{
				if (result.RequestCode != requestCode)
					return;
				source.Result -= handler;
				if (result.ResultCode != Result.Ok || !System.IO.File.Exists(file.AbsolutePath))
				{
					completion.TrySetResult(null);
					return;
				}
				completion.TrySetResult(new MemoryStream(System.IO.File.ReadAllBytes(file.AbsolutePath)));
				System.IO.File.Delete(file.AbsolutePath);
			};
			source.Result += handler;
			var intent = new Intent(ActionImageCapture);
			intent.PutExtra(ExtraOutput, Android.Net.Uri.FromFile(file));
			activity.StartActivityForResult(intent, requestCode);
			return completion.Task;
		}
	}

	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<IMvxPictureChooserTask>(new MvxImagePickerTask());
		}
	}
}

namespace Cirrious.MvvmCross.Plugins.Color.Droid
{
	/// <summary>MvxColor as Android.Graphics.Color.</summary>
	public class MvxAndroidColor : IMvxNativeColor
	{
		public object ToNative(Cirrious.CrossCore.UI.MvxColor color)
		{
			return new Android.Graphics.Color(color.R, color.G, color.B, color.A);
		}
	}

	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<IMvxNativeColor>(new MvxAndroidColor());
		}
	}
}

namespace Cirrious.MvvmCross.Plugins.Location.Droid
{
	/// <summary>
	/// Watches the provider the accuracy asks for (GPS for Fine, network for Coarse) through the LocationManager: a
	/// disabled or missing provider is reported as ServiceUnavailable.
	/// </summary>
	public class MvxAndroidLocationWatcher : MvxLocationWatcher
	{
		protected override void PlatformSpecificStart(MvxLocationOptions options)
		{
			var manager = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.GetSystemService(Context.LocationService) as Android.Locations.LocationManager;
			var provider = options.Accuracy == MvxLocationAccuracy.Fine ? Android.Locations.LocationManager.GpsProvider : Android.Locations.LocationManager.NetworkProvider;
			if (manager == null || !manager.IsProviderEnabled(provider))
				SendError(MvxLocationErrorCode.ServiceUnavailable);
		}

		protected override void PlatformSpecificStop()
		{
		}
	}
}
