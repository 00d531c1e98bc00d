/*
 * Platform update service for Android. The two check methods turn build numbers from UpdateUtils
 * into the codes the callbacks expect, comparing them with the installed version code. DoUpdate
 * streams the APK to a fixed file on external storage, reports progress, and hands the file to the
 * system installer. Cancel stops the download most recently started by DoUpdate.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using ObvaTec.Common;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;

namespace ObvaTec.Droid.Services
{
    /// <summary>
    /// Compares the site's published build with the installed one, and downloads and installs a new APK.
    /// Codes reported: 1 = update needed, 0 = up to date, -1 = site unreachable.
    /// </summary>
    public class UpdateAppServiceDroid : IUpdateServiceApp
    {
        /// <summary>
        /// Token source of the latest DoUpdate; each call replaces it, and Cancel acts on it.
        /// </summary>
        private CancellationTokenSource _cancellation;

        /// <summary>
        /// Version code of the installed package, read from the package manager on each access.
        /// </summary>
        private static int InstalledBuild
        {
            get
            {
                var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
            }
        }

        public void CheckUpdate(Action<int, string> findUpdateCallback)
        {
            // For example, with an installed build of 40, a site build of 42 gives 1, a build of
            // 40 or lower gives 0, and any negative build gives -1.
            UpdateUtils.CheckVersion((build, version) =>
                findUpdateCallback(build < 0 ? -1 : build > InstalledBuild ? 1 : 0, version));
        }

        public void CheckHotFixUpdate(Action<int, string> findUpdateCallback)
        {
            // The comparison is on text, so "40" matches an installed build of 40, but "040" does
            // not.
            UpdateUtils.CheckHotFixVersion((relevantForBuild, version) =>
                findUpdateCallback(relevantForBuild == InstalledBuild.ToString() ? 1 : 0, version));
        }

        /// <summary>
        /// Downloads {site}apps/{versionCode}.apk to external storage, reporting percent, then opens the installer.
        /// Before a site is chosen (the hot fix on the language screen) the site is the host of the forced-update list.
        /// </summary>
        public async void DoUpdate(string versionCode, Action<int> showPercentage, Action finishWithErrors)
        {
            // A local copy is kept so the catch block checks this download's token even after a
            // later DoUpdate replaces the field.
            var cancellation = _cancellation = new CancellationTokenSource();
            var site = Mvx.GetSingleton<IAppSettings>().DomainUrl;
            if (string.IsNullOrEmpty(site))
                site = AppStart.Host("https://care.example") + "/";
            var url = string.Format("{0}apps/{1}.apk", site, versionCode);
            // The same file name is used each time, and File.Create below overwrites any earlier
            // download.
            var path = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "update.apk");
            try
            {
                // ResponseHeadersRead lets the body be read as a stream, so progress can be
                // reported while it arrives.
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellation.Token))
                {
                    response.EnsureSuccessStatusCode();
                    // A missing Content-Length becomes 0; the loop then reports no percentages,
                    // and only the final 100 is sent.
                    var total = response.Content.Headers.ContentLength ?? 0;
                    using (var input = await response.Content.ReadAsStreamAsync())
                    using (var output = File.Create(path))
                    {
                        var buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length, cancellation.Token)) > 0)
                        {
                            await output.WriteAsync(buffer, 0, read, cancellation.Token);
                            done += read;
                            if (total > 0)
                                showPercentage((int)(done * 100 / total));
                        }
                    }
                }
                // 100 is reported once the file is complete, whether or not the length was known.
                showPercentage(100);

                var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                var intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(path)), "application/vnd.android.package-archive");
                // NewTask is needed because the installer is started from the application context,
                // not from an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Mvx.Trace("Update failed: {0}", ex.Message);
                // Every failure is traced. When the download was cancelled, finishWithErrors is
                // not called; for any other failure it is called if one was given.
                if (!cancellation.IsCancellationRequested && finishWithErrors != null)
                    finishWithErrors();
            }
        }

        public void Cancel()
        {
            // Does nothing before the first DoUpdate. Cancelling makes the pending read or write
            // throw, which ends in the catch block of DoUpdate.
            if (_cancellation != null)
                _cancellation.Cancel();
        }
    }
}
