/*
 * Abstract base for web screens that requires each subclass to supply a user-agent string and, on
 * every resume, reports a view event to the analytics service under the activity's runtime type
 * name.
 */
using Android.Content.PM;
using Android.App;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Droid.UI
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]	
	public abstract class BaseWebActivity: BaseActivity
	{
		/// <summary>
		/// Each concrete web screen must supply the user-agent string it uses.
		/// </summary>
		protected abstract string UserAgent
		{
			get;
		}

		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Reported after base.OnResume, using the concrete subclass's type name.
			Mvx.GetSingleton<IInsightsService> ().ReportMessage (AnalyticsEventNames.IN_VIEW, AnalyticsKeyNames.VIEW_NAME, this.GetType ().ToString ());
		}
	}
}
