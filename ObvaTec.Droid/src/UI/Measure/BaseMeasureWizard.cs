/*
 * Base activity for measurement wizards that picks a theme by screen size and builds the wizard
 * from the layout a subclass puts in _layoutId. It binds the wizard's current step to the view
 * model's SelectedViewModelIndex. It also locks the orientation to the one the activity opened in
 * and keeps the static App.isForegroundMode flag in step with start and stop. IVisibleAware view
 * models are told when the screen is shown or hidden, and confirm and error handlers are provided
 * for subclasses to subscribe.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ObvaTec.Common;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.UI.Measure
{
	public class BaseMeasureWizard : MvxWizardActivity
	{
		protected int _layoutId;

		/// <summary>
		/// The theme is set before base.OnCreate so it applies to views inflated later. Subclasses
		/// must assign _layoutId before calling this method.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
            if (this.IsPhone())
            {
                this.SetTheme(Resource.Style.ColorScheme_Event_Default_NoActionBar);
            }
            else
            {
                this.SetTheme(Resource.Style.ColorScheme_Event_Default_NoActionBar_Fullscreen);
            }
            base.OnCreate (bundle);
			this.RegisterWithPresenter();
            SetContentView (_layoutId);
            CreateWizard (bundle);

			var set = this.CreateBindingSet<BaseMeasureWizard, BaseMeasureViewModel> ();
			set.Bind().For (w => w.SelectedStepIndex).To (vm => vm.SelectedViewModelIndex);
			set.Apply();

            if (this.IsLandscape())
            {
                // Locks to the orientation the activity opened in. The sensor variants still allow
                // turning the device upside down within it.
                RequestedOrientation = ScreenOrientation.SensorLandscape;
            }
            else
            {
                RequestedOrientation = ScreenOrientation.SensorPortrait;
            }

            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
		}

        protected override void OnStart()
        {
            base.OnStart();
            App.isForegroundMode = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            App.isForegroundMode = false;
        }

        protected override void OnPause()
        {
            // Visibility is reported before pausing and after resuming, so the view model sees the
            // screen as hidden for the whole time it is not in front.
            OnVisible(false);
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            OnVisible(true);
        }

        private void OnVisible(bool isVisible)
        {
            var vm = ViewModel as IVisibleAware;
            if (vm != null) vm.IsVisible(isVisible);
        }

        protected void HandleConfirm(object sender, MvxValueEventArgs<ConfirmMessage> e)
		{
			AlertView.ShowYesNo(string.Empty, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction, null);
		}

        protected void HandleError(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            // A cancel action selects a two-button alert offering a retry or a different server.
            // Without one, a single Close button runs the finish action.
            if (e.Value.OnCancelAction != null)
            {
                AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "tryagain".Local(), "newserver".Local(), e.Value.OnFinishAction, e.Value.OnCancelAction);
            }
            else
            {
                AlertView.Show(e.Value.Title, e.Value.Contents, "Close".Local(), e.Value.OnFinishAction);
            }                                    
        }
        
		public int SelectedStepIndex 
		{
			get { return this.Wizard.CurrentStepId; }
			set
			{
				// Moves one step at a time: going from step 1 to 3 calls Next twice, and from 3 to
				// 0 calls Back three times.
				if (value == this.SelectedStepIndex) return;

				while(value < this.SelectedStepIndex) Wizard.Back();
				while(value > this.SelectedStepIndex) Wizard.Next();
			}
		}

		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
		}
	}
}
