/*
 * Main page. It turns the view model's error, progress and confirm interactions into dialogs and
 * maps the activity lifecycle onto view model commands. OnStart runs OnViewAppearCommand, OnResume
 * runs CommandOnResume and OnPause runs OnViewDisappearCommand. Each command runs before the
 * matching base call.
 */
namespace ObvaTec.Droid.UI.Main
{
	using System;

	using Android.Content;

	using Android.App;
	using Android.Content.PM;
	using Android.OS;
	using Android.Provider;
	using Android.Support.V4.App;
	using Android.Views;
	using Android.Widget;
	using Android.Graphics;
	using Android.Util;

	using Cirrious.CrossCore;
	using Cirrious.CrossCore.Core;
	using Cirrious.MvvmCross.Binding.BindingContext;
	using Cirrious.MvvmCross.Droid.Views;
	using Cirrious.MvvmCross.ViewModels;

	using ObvaTec.Common.Interaction.Error;
	using ObvaTec.Common.Interaction;
	using ObvaTec.Common.Services;
	using ObvaTec.Common.ViewModels;
	using ObvaTec.Common.Interaction.Progress;
	using ObvaTec.Common.Interaction.Confirm;
	using ObvaTec.Common.Utils;

	/// <summary>
	/// The main activity.
	/// </summary>
	[MvxViewFor(typeof(MainViewModel))]
	[Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class MainActivity : BaseActivity
	{
		/// <summary>
		/// These fields hold the tokens that WeakSubscribe returns. Keeping a token referenced
		/// keeps its subscription in place while the activity lives.
		/// </summary>
		private IDisposable _errorInteractionSubscription         = null;
        private IDisposable _progressInteractionSubscription      = null;
        private IDisposable _confirmInteractionSubscription        = null; 

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.home_view);

            _errorInteractionSubscription = MainViewModel.ErrorInteraction.WeakSubscribe(this.HandleError);

            _progressInteractionSubscription = this.MainViewModel.ProgressInteraction.WeakSubscribe(this.ProgressAction);

            _confirmInteractionSubscription = MainViewModel.ConfirmInteraction.WeakSubscribe(this.ConfirmAction);
            
        }

        private MainViewModel MainViewModel
        {
            get
            {
                return this.ViewModel.GetCastViewModelSafely<MainViewModel>(typeof(MainViewModel));
            }
        }

        public void ProgressAction(object sender, MvxValueEventArgs<ProgressMessage> e)
        {
            // An interaction can be raised off the UI thread, so the dialog call is posted to the
            // UI thread.
            this.RunOnUiThread(
                () =>
                {
                    // Progress is shown against a maximum of 100. For example, a Progress of 40
                    // shows 40 of 100, with the message's own title and cancel action.
                    UI.Utils.AlertView.ShowProgress(e.Value.Title, e.Value.Progress, 100, e.Value.CancelAction);
                });
        }

        private void ConfirmAction(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            this.RunOnUiThread(
                () =>
                {
                    UI.Utils.AlertView.ShowConfirm(e.Value.Title, e.Value.Contents, null, e.Value.OnConfirmAction);
                });
        }
		
		protected override void OnResume()
		{
            MainViewModel.CommandOnResume.Execute();

			base.OnResume();
		}

		protected override void OnStart()
        {
            // Android calls OnStart before OnResume, so appear runs before resume. After a pause
            // followed by a resume without a stop, appear is not run again, but resume is.
            MainViewModel.OnViewAppearCommand.Execute();
            
            base.OnStart();
        }

        protected override void OnPause()
        {
            MainViewModel.OnViewDisappearCommand.Execute();

            base.OnPause();
        }
	}
}
