/*
 * Implements IGeneralUtils for Android: closing the app by killing its own process, and building a
 * DeviceInfo snapshot from Build values, the package version name and the DroidUtils battery and
 * network readings.
 */
using Android;
using Android.OS;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Model;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Platform;
using Android.Content.PM;

namespace ObvaTec.Droid.Utils
{
    public class GeneralDroidUtils : IGeneralUtils
    {

        #region IGeneralUtils implementation

        public void CloseApp()
        {
            // Kills the process at once, so no activity lifecycle callbacks run.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        public DeviceInfo GetDeviceInfo()
        {
            var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
            string version = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            // Battery and network are sampled fresh on every call.
            return new DeviceInfo
            {
                SDK = Build.VERSION.Sdk,
                Device = Build.Device,
                Model = Build.Model,
                Product = Build.Product,
                ApplicationVersion = version,
                BatteryLevel = DroidUtils.GetBatteryLevel(),
                Network = DroidUtils.GetNetworkLevel()
            };
        }

        #endregion
    }
}
