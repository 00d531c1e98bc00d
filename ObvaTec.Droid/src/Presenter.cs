/*
 * Links activities to the app's custom presenter and defines the decision tree main screen.
 * Activities call RegisterWithPresenter after base.OnCreate so the resolved ICarePresenter knows
 * them; the main element view then forwards button taps and resume events to view-model commands.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.UI.Utils;

namespace ObvaTec.Droid
{
	public static class CareActivityExtensionMethods
	{
		/// <summary>
		/// Resolves the presenter from the IoC container on every call and hands it this activity.
		/// </summary>
		public static void RegisterWithPresenter(this IMvxEventSourceActivity eventSource)
		{
			var presenter = Mvx.Resolve<ICarePresenter>();

			presenter.RegisterActivity(eventSource);
		}
	}

	[MvxViewFor(typeof(DecisionTreeMainElementViewModel))]
	[Activity(Label = "Fensabex Care",
						Theme = "@android:style/Theme.Black.NoTitleBar",
						ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,
						NoHistory = false)]
	public class DecisionTreeMainElementView : Droid.UI.BaseActivity
	{
		/// <summary>
		/// Casts the bound view model to its concrete type on each access.
		/// </summary>
		public DecisionTreeMainElementViewModel DecisionTreeMainElementViewModel
		{
			get { return ViewModel.GetCastViewModelSafely<DecisionTreeMainElementViewModel>(typeof(DecisionTreeMainElementViewModel)); }
		}

		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			this.RegisterWithPresenter();
			SetContentView(Resource.Layout.DecisionTreeMainElementLayout);
            // Both buttons run their commands with a null parameter; the view model decides where
            // to navigate.
            FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonGoInfo).Click += (sender, e) => { DecisionTreeMainElementViewModel.GoInfoCommand.Execute(null);};
            FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonGoAcute).Click += (sender, e) => { DecisionTreeMainElementViewModel.GoAkutCommand.Execute(null);};
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Runs on every return to the foreground, not only after the first creation, so
			// CommandStart repeats each time the screen resumes.
			DecisionTreeMainElementViewModel.CommandStart.Execute(null);
		}
	}
}
