/*
 * Static Android helpers used across the app: wiping local data, judging phone versus tablet from
 * screen width, and launching other apps, the browser and store pages. Other helpers query
 * processes and services, read battery and network state, and resolve drawables by name. PlaySound
 * picks a URI from user settings or a system default, plays it through AudioPlay for five seconds,
 * and records each player in a shared list so Stop can halt them. Most helpers fetch the
 * application context from the Mvx container, so that must be set up before they are called.
 */
using System;
using Android.App;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Util;
using ObvaTec.Common.Services;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Java.IO;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Gms.Common;
using Android.Telephony;
using Android.Net.Wifi;
using ObvaTec.Common.Services.Notifications;
using Cirrious.CrossCore.Droid.Views;

namespace ObvaTec.Droid.Utils
{
    public static class DroidUtils
    {
        /// <summary>
        /// Players started by PlaySound, kept so Stop can reach them; Stop empties the list.
        /// </summary>
        static List<MediaPlayer> players = new List<MediaPlayer>();

        public static void ClearApplicationData(Context context)
        {
            // The parent of the cache directory is the app's private data directory, so every
            // entry under it is removed recursively, not only the cache.
            File cacheDirectory = new File(context.CacheDir.Parent);
            if (cacheDirectory.Exists())
            {
                string[] fileNames = cacheDirectory.List();
                foreach (string fileName in fileNames)
                {
                    DeleteDir(new File(cacheDirectory, fileName));
                }
            }
        }

        /// <summary>
        /// Treats the device as a phone when the screen's current width is under 5 inches. It
        /// returns true when no presenter is registered or no Activity is on top.
        /// </summary>
        public static bool isPhone()
        {
            if (Cirrious.CrossCore.Mvx.CanResolve<ICarePresenter>())
            {
                IMvxEventSourceActivity topActivity = Mvx.GetSingleton<ICarePresenter>().TopActivity;
                if (topActivity != null && topActivity is Activity)
                {
                    DisplayMetrics metrics = new DisplayMetrics();
                    ((topActivity as Activity)).WindowManager.DefaultDisplay.GetMetrics(metrics);

                    // Pixels divided by dots per inch gives the width in inches: 1080 pixels at
                    // 420 dpi is about 2.57 (phone), and 1600 at 160 is 10 (not a phone).
                    float xdpi = metrics.WidthPixels / metrics.Xdpi;

                    return xdpi < 5;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Deletes depth-first, removing children before the directory itself, and returns false at
        /// the first entry that cannot be removed.
        /// </summary>
        static bool DeleteDir(File dir)
        {
            if (dir != null && dir.IsDirectory)
            {
                string[] children = dir.List();
                for (int i = 0; i < children.Length; i++)
                {
                    bool success = DeleteDir(new File(dir, children[i]));
                    if (!success)
                    {
                        return false;
                    }
                }
            }
            return dir.Delete();
        }

        public static bool OpenApp(Context context, string packageName, string parameters = null)
        {
            PackageManager manager = context.PackageManager;

            try
            {
                // Null when the package is not installed or has no launcher activity.
                Intent i = manager.GetLaunchIntentForPackage(packageName);
                if (i == null)
                {
                    return false;
                }

                i.AddCategory(Intent.CategoryLauncher);
                if (!string.IsNullOrEmpty(parameters))
                {
                    // Optional parameters are passed as the intent's data URI, for the launched
                    // app to read.
                    i.SetData(Android.Net.Uri.Parse(parameters));
                }
                context.StartActivity(i);
                return true;
            }
            catch (Exception ex)
            {
                Mvx.Trace("Exception {0}. StackTrace {1}", ex.Message, ex.StackTrace);
                return false;
            }
        }

        public static void OpenChrome(Context context, string url)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // NewTask lets the activity start from a non-Activity context.
            intent.AddFlags(ActivityFlags.NewTask);
            // This extra tells the browser which app opened the link, so it can reuse the same tab
            // for later links from this app.
            intent.PutExtra("com.android.browser.application_id", context.PackageName);
            intent.SetPackage("com.android.chrome");
            try
            {
                context.StartActivity(intent);
            }
            catch
            {
                // If the pinned package cannot handle the intent, the package is cleared so any
                // app that views URLs may open it.
                intent.SetPackage(null);
                context.StartActivity(intent);
            }
        }

        public static void OpenWeb(Context context, string url)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            context.StartActivity(intent);
        }

        public static bool ChromeInstalled(Context context)
        {
            PackageManager manager = context.PackageManager;
            try
            {
                // GetPackageInfo throws when the package is not installed, which is how its
                // absence is detected.
                manager.GetPackageInfo("com.android.chrome", PackageInfoFlags.Activities);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void DeleteOldApp(Context context)
        {
            var oldPackage = "Fensabex.Android";
            if (context.PackageManager.GetInstalledApplications(PackageInfoFlags.MetaData).Any(x => x.PackageName == oldPackage))
            {
                // The context must be an Activity, since the uninstall prompt is started for a
                // result with request code 1.
                Intent intent = new Intent(Intent.ActionUninstallPackage);
                intent.SetData(Android.Net.Uri.Parse("package:" + oldPackage));
                intent.PutExtra(Intent.ExtraReturnResult, true);
                (context as Activity).StartActivityForResult(intent, 1);
            }
        }

        public static void InstallChrome(Context context)
        {
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.android.chrome")));
        }

        public static bool CheckForeground()
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            IList<ActivityManager.RunningAppProcessInfo> appProcesses = ((ActivityManager)context.GetSystemService(Context.ActivityService)).RunningAppProcesses;
            string packageName = context.PackageName;
            // True only when the process named after the package, the app's main process, has
            // foreground importance.
            return appProcesses.FirstOrDefault(x => x.Importance == Importance.Foreground && x.ProcessName == packageName) != null;
        }

        public static bool ServiceRunning(System.Type serviceType)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            // Compares each running service's class name with the Java class name generated for
            // the given managed type.
            return ((ActivityManager)context.GetSystemService(Context.ActivityService)).GetRunningServices(int.MaxValue).Any(x => x.Service.ClassName == Java.Lang.Class.FromType(serviceType).Name);
        }

        public static bool KillProcess(string name)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            var runningAppProcesses = ((ActivityManager)context.GetSystemService(Context.ActivityService)).RunningAppProcesses;
            // Only the first process with exactly this name is killed; the method returns false
            // when none is running.
            var process = runningAppProcesses.FirstOrDefault(x => x.ProcessName == name);
            if (process != null)
            {
                Android.OS.Process.KillProcess(process.Pid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the sound type to a URI. Messages use the message setting or the default
        /// notification sound. Events use the calendar setting or the default alarm. Calls use the
        /// call setting or the default ringtone. Any other value gets the default ringtone. An
        /// empty setting counts as unset.
        /// </summary>
        public static void PlaySound(EnumTypeOfSound typeOfSound)
        {
            IAppSettings appSettings = Mvx.GetSingleton<IAppSettings>();
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            var ringtoneUri = Android.Net.Uri.Parse("");

            if (typeOfSound == EnumTypeOfSound.Message)
            {
                if (!string.IsNullOrEmpty(appSettings.MessageReceivedSound))
                {
                    ringtoneUri = Android.Net.Uri.Parse(appSettings.MessageReceivedSound);
                }
                else
                {
                    ringtoneUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                }
            }
            else if (typeOfSound == EnumTypeOfSound.Event)
            {
                if (!string.IsNullOrEmpty(appSettings.CalendarSound))
                {
                    ringtoneUri = Android.Net.Uri.Parse(appSettings.CalendarSound);
                }
                else
                {
                    ringtoneUri = RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
                }
            }
            else if (typeOfSound == EnumTypeOfSound.Call)
            {
                if (!string.IsNullOrEmpty(appSettings.CallSound))
                {
                    ringtoneUri = Android.Net.Uri.Parse(appSettings.CallSound);
                }
                else
                {
                    ringtoneUri = RingtoneManager.GetDefaultUri(RingtoneType.Ringtone);
                }
            }
            else
            {
                ringtoneUri = RingtoneManager.GetDefaultUri(RingtoneType.Ringtone);
            }

            PlaySound(ringtoneUri);
        }

        /// <summary>
        /// Must run on a thread with a Looper, such as the main thread, because new Handler() binds
        /// to the calling thread.
        /// </summary>
        static void PlaySound(Android.Net.Uri ringtoneUri)
        {
            var mp = MediaPlayer.Create(Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext, ringtoneUri);
            players.Add(mp);
            if (mp != null)
            {
                mp.SetVolume(100, 100);
                var audioPlay = new AudioPlay();
                audioPlay.Play(mp);
                // The sound is cut off after 5000 ms, so longer sounds only play their first five
                // seconds.
                new Handler().PostDelayed(() =>
                {
                    audioPlay.Stop();

                }, 5000);

            }
        }

        public static void Stop()
        {
            // A player that AudioPlay has already released after its five seconds can throw on
            // IsPlaying; such errors are reported and the loop continues.
            foreach (var mp in players)
            {
                try
                {
                    if (mp != null && mp.IsPlaying)
                    {
                        mp.Stop();
                        mp.Reset();
                        mp.Release();
                    }
                }
                catch (Exception ex)
                {
                    Mvx.GetSingleton<Common.Services.Analytics.IInsightsService>().ReportError(ex);
                }
            }
            // The list is emptied whether or not each player could be stopped.
            players.Clear();
        }

        public static float GetBatteryLevel()
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            // Registering a null receiver for the sticky battery broadcast only returns its last
            // value, without subscribing.
            Intent batteryIntent = context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
            int level = batteryIntent.GetIntExtra("level", -1);
            int scale = batteryIntent.GetIntExtra("scale", -1);

            // A missing level or scale reads as 50 percent.
            if (level == -1 || scale == -1)
            {
                return 50.0f;
            }

            // Level as a percentage of scale: level 45 on scale 100 gives 45.0, and level 180 on
            // scale 200 gives 90.0.
            return ((float)level / (float)scale) * 100.0f;
        }

        public static string GetNetworkLevel()
        {
            try
            {
                var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                var connectivity = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                //Check for wi-fi connection
                if (connectivity.GetNetworkInfo(ConnectivityType.Wifi) != null && connectivity.GetNetworkInfo(ConnectivityType.Wifi).IsConnected)
                {
                    // A connected Wi-Fi network reports its link speed, for example "Wifi 72
                    // mbps".
                    WifiInfo wifiInfo = ((WifiManager)context.GetSystemService(Context.WifiService)).ConnectionInfo;
                    if (wifiInfo != null)
                    {
                        return string.Format("Wifi {0} mbps", wifiInfo.LinkSpeed);
                    }
                }

                // Otherwise any known mobile network, connected or not, is reported by its
                // telephony network type. With neither network, or on an error, the result is
                // empty.
                if (connectivity.GetNetworkInfo(ConnectivityType.Mobile) != null)
                {
                    var networkType = ((TelephonyManager)context.GetSystemService(Context.TelephonyService)).NetworkType;
                    return string.Format("Mobile network {0}", networkType);
                }
            }
            catch (Exception ex)
            {
                Mvx.GetSingleton<Common.Services.Analytics.IInsightsService>().ReportError(ex);
            }
            return string.Empty;
        }

        public static bool IsGooglePlayInstalled(this Context context)
        {
            // Only Success counts; missing, outdated or disabled services all give false.
            int result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
            if (result == ConnectionResult.Success)
            {
                return true;
            }
            return false;
        }

        public static void InstallGooglePlay(this Context context)
        {
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.google.android.gms")));
        }

        public static Drawable GetDrawableByName(this string name)
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;

            if (!string.IsNullOrEmpty(name))
            {
                // GetIdentifier returns 0 when no drawable with that name exists in the app
                // package.
                var resourceId = context.Resources.GetIdentifier(name, "drawable", context.PackageName);
                if (resourceId != 0)
                {
                    return context.Resources.GetDrawable(resourceId);
                }
            }

            // Null, empty and unknown names all fall back to the default_actor drawable.
            return context.Resources.GetDrawable(Resource.Drawable.default_actor);
        }
    }
}
