/*
 * Adapts app-level requests to Android, taking the application context from the MvvmCross globals
 * singleton. It handles the Chrome-install prompt, reads the build version from manifest
 * meta-data, plays and stops sounds through DroidUtils, and clears WebView cookies.
 */
using System;
using Android.Content;
using Android.Webkit;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using ObvaTec.Common.Services;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid
{
	public class ApplicationServiceDroid : IApplicationService
	{
		/// <summary>
		/// Exactly one callback runs: if Chrome is present, onCancelAction runs at once and no
		/// dialog is shown; otherwise it runs when the user picks Cancel or Install, with Install
		/// starting the Chrome install before onConfirmAction.
		/// </summary>
		public void CheckGoogleChromeInstalled(Action onConfirmAction, Action onCancelAction)
		{
			Context context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;

			if (!DroidUtils.ChromeInstalled(context))
			{
				AlertView.ShowYesNo(string.Empty, "ChromeRequired".Local(),
				                    "Install".Local(), "Cancel".Local(),
				                    () =>
				                    {
					DroidUtils.InstallChrome(context);
					onConfirmAction.Invoke();
				}, () =>
				{
					onCancelAction.Invoke();
				});
			}
			else
			{
				onCancelAction.Invoke();
			}
		}

		public string GetCodeVersion()
		{
			Context context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
			// Reads the application's manifest meta-data (PackageInfoFlags.MetaData is required
			// for the bundle to be filled); GetString gives null if "SourceVersion" is absent.
			var bundle = context.PackageManager.GetApplicationInfo(context.PackageName, Android.Content.PM.PackageInfoFlags.MetaData).MetaData;
			return bundle.GetString("SourceVersion");
		}

		public void PlayPhoneCall()
		{
			DroidUtils.PlaySound(EnumTypeOfSound.Call);
		}

		public void StopSounds()
		{
			DroidUtils.Stop();
		}

		public void RemoveCookies()
		{
			// The sync manager is created before CookieManager is used, as older Android versions
			// require.
			CookieSyncManager.CreateInstance(Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext);
			CookieManager instance = CookieManager.Instance;
			instance.RemoveAllCookie();
		}
	}
}
