/*
 * Launcher activity that shows the splash layout while MvvmCross starts, hooks the global
 * exception handler and sends a server message.
 */
using Android.App;
using Android.Runtime;
using Cirrious.MvvmCross.Droid.Views;

namespace ObvaTec.Droid
{
	/// <summary>
	/// Shows the Splash Screen.
	/// </summary>
	[Activity(Label = "Fensabex Care", MainLauncher = true, Icon = "@drawable/Icon", Theme = "@style/Theme.Splash", NoHistory = true)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		public SplashScreen() : base(Resource.Layout.activity_splashscreen)
		{
			// Routes unhandled Android exceptions to the Setup handler.
			AndroidEnvironment.UnhandledExceptionRaiser += Setup.AndroidEnvironmentUnhandledExceptionRaiser;
		}

		protected override void OnStart()
		{
			// A new helper sends the message each time the splash starts.
			base.OnStart();
			var droidConnectionHelper = new DroidConnectionHelper();
			droidConnectionHelper.SendServerMessage();

		}
	}
}
