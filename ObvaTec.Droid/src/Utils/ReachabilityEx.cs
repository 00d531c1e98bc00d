/*
 * Answers both the app's reachability interface and MvvmCross's from whichever network Android
 * currently reports as active, reading it fresh on every call.
 */
using Android.Content;
using Android.Net;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Utils;

namespace ObvaTec.Droid.Utils
{
    /// <summary>
    /// Asks the connectivity service for a connected network; a host counts as reachable while one is.
    /// </summary>
    public class ReachabilityEx : IReachabilityEx, IMvxReachability
    {
        public bool HasInternetConnection
        {
            get
            {
                // Uses the application context from MvvmCross, so the check works without any
                // activity on screen.
                var context = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                var networkInfo = connectivityManager.ActiveNetworkInfo;
                // With no active network, as in airplane mode, ActiveNetworkInfo is null and the
                // answer is false.
                return networkInfo != null && networkInfo.IsConnected;
            }
        }

        public bool IsHostReachable(string host)
        {
            // The host argument is ignored, so every host gets the same answer.
            return HasInternetConnection;
        }
    }
}
