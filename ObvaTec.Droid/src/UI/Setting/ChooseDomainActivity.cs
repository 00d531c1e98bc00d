/*
 * Hosts the domain-selection screen. OnCreate subscribes handlers to four view-model interaction
 * streams, starts loading the domain list and shows the splash layout. Each OnResume asks the view
 * model to request credentials when a domain is already chosen. Error, confirm and progress
 * requests from the view model arrive as events and become AlertView dialogs on the current top
 * activity. The back key runs the view model's reset command instead of closing the screen, and
 * Dispose ends the subscriptions.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.UI.Setting
{


    [MvxViewFor(typeof(ChooseDomainViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory=true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public partial class ChooseDomainActivity : BaseActivity
    {
        #region Properties
        //presenter
        protected ChooseDomainViewModel ChooseDomainViewModel
        {
            // Every handler and command below reaches the bound view model through this cast.
            get { return ViewModel.GetCastViewModelSafely<ChooseDomainViewModel>(typeof(ChooseDomainViewModel)); }
        }
        #endregion Properties

        #region Variable
        
        /// <summary>
        /// Tokens returned by WeakSubscribe, kept so Dispose can end each subscription.
        /// </summary>
        IDisposable _credentialsSubscription;
        IDisposable _errorSubscription;
        IDisposable _confirmSubscription;
        IDisposable _progressSubscription;
        private bool _resumed;
        private bool _showingCredentialsDialog;

        #endregion Variables

        #region Activity Override Methods
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            this.RegisterWithPresenter();

            // Subscriptions are made before GetDomainListCommand runs, so an error, confirm or
            // progress request raised while the command executes already has a handler.
            _credentialsSubscription = ChooseDomainViewModel.CollectionWebCookiesInteraction.WeakSubscribe(AuthenticationWebCookiesRequested);
            _errorSubscription = ChooseDomainViewModel.ErrorInteraction.WeakSubscribe(ErrorToShow); 
            _confirmSubscription = ChooseDomainViewModel.Confirm.WeakSubscribe(ConfirmAction);
            _progressSubscription = ChooseDomainViewModel.Progress.WeakSubscribe(ProgressAction);

            ChooseDomainViewModel.GetDomainListCommand.Execute();

            Title = "Settings".Local();
            
            SetContentView(Resource.Layout.view_splash);
            
            RequestPermission(Android.Manifest.Permission.AccessWifiState);

        }
        
        protected override void OnPause()
        {
            _resumed = false;
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _resumed = true;
            // Runs on every resume, after base.OnResume, so coming back to this screen checks
            // again whether credentials must be asked for a selected domain.
            ChooseDomainViewModel.AskForCredentialsIfDomainSelectedCommand.Execute();

        }

        private void ErrorToShow(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            // Unlike the other settings screens, this one upper-cases the error text, so "no
            // connection" is shown as "NO CONNECTION".
            AlertView.Show(e.Value.Title, e.Value.Contents.ToUpperInvariant(),
                "Close".Local(), e.Value.OnFinishAction);
        }

        private void ConfirmAction(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            // A message whose text contains the localized UpdateNotification string gets a single
            // Install button and no cancel callback. Every other message gets Yes and No buttons
            // with both callbacks.
            if (e.Value.Contents.Contains("UpdateNotification".Local()))
            {
                AlertView.ShowConfirm(e.Value.Title, e.Value.Contents, "Install".Local(), e.Value.OnConfirmAction);
                return;
            }

            AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction, e.Value.OnCancelAction);

        }

        private void ProgressAction(object sender, MvxValueEventArgs<ProgressMessage> e)
        {
            // RunOnUiThread moves the dialog work onto the UI thread, whichever thread raised the
            // event. The maximum is fixed at 100, so Progress is read as a percentage.
            RunOnUiThread(() => AlertView.ShowProgress(e.Value.Title, e.Value.Progress, 100, e.Value.CancelAction ));
        }

        #endregion Activity Override Methods

        #region Dispose Methods

        protected override void Dispose(bool disposing)
        {
            // A field stays null if OnCreate never assigned it, hence each check.
            if (disposing)
            {
                if (_credentialsSubscription != null)
                    _credentialsSubscription.Dispose();
                if (_errorSubscription != null)
                    _errorSubscription.Dispose();
                if (_confirmSubscription != null)
                    _confirmSubscription.Dispose();
                if (_progressSubscription != null)
                    _progressSubscription.Dispose();
            }

            base.Dispose(disposing);
        }

        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so the back key does not finish the activity by
            // itself, and ResetCommand decides what follows.
            ChooseDomainViewModel.ResetCommand.Execute();
        }
        #endregion Dispose Methods

    }
    
     
}
