/*
 * Base for tab host screens that applies the app theme before the activity is created and, on
 * every resume, reports a view event to the analytics service under the activity's runtime type
 * name.
 */
using Android.App;
using Cirrious.MvvmCross.Droid.Views;
using Android.OS;
using Android.Content.PM;
using ObvaTec.Droid.Utils;
using ObvaTec.Common.Services.Analytics;
using Cirrious.CrossCore;

namespace ObvaTec.Droid.UI
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]	
	public class BaseTabActivity : MvxTabActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			// The theme is chosen before base.OnCreate so it is in place before any view is
			// created.
			ThemeHelper.ChooseTheme (this);
			base.OnCreate (bundle);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// The runtime type is reported, so each subclass shows up under its own name.
			Mvx.GetSingleton<IInsightsService> ().ReportMessage (AnalyticsEventNames.IN_VIEW, AnalyticsKeyNames.VIEW_NAME, this.GetType ().ToString ());
		}
	}
}
