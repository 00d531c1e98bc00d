/*
 * Main menu screen for ModuleMenuViewModel. On creation it picks the theme, registers with the
 * presenter, shows its layout and subscribes to the view model's error, progress and confirm
 * interactions; the handlers below turn each of these into a dialog on the UI thread. It then
 * starts the push registration service when Google Play services are present, starts video meeting
 * signalling when a site is set, calls DroidUtils.DeleteOldApp and asks for its list of
 * permissions. Each resume runs the view model's resume command and then takes the AddMyCalendar
 * module off the shown list.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Services;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.VideoMeeting;
using ObvaTec.Droid.UI.Utils;
using Android;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof(ModuleMenuViewModel))]
    [Activity(Label = "Fensabex Care", NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ModuleMenuActivity : ObvaTec.Droid.UI.BaseActivity
    {
        #region variables

        /// <summary>
        /// Tokens returned by WeakSubscribe, one per view model interaction, kept in fields for the
        /// life of the activity.
        /// </summary>
        private IDisposable _errorInteractionSubscription;
        private IDisposable _progressInteractionSubscription;
        private IDisposable _confirmInteractionSubscription;

        #endregion

        #region Properties

        protected ModuleMenuViewModel ModuleMenuViewModel
        {
            get
            {
                // Typed view of ViewModel; every handler and lifecycle step below reaches the view
                // model through this property.
                return ViewModel.GetCastViewModelSafely<ModuleMenuViewModel>(typeof(ModuleMenuViewModel));
            }
        }

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            // The theme is chosen before base.OnCreate and SetContentView, so the layout's views
            // inflate with it.
            ThemeHelper.ChooseTheme(this);

            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            this.Title = "Main Menu".Local();
            
            SetContentView(Resource.Layout.ModuleMenuView);
                        
            // Errors go through HandleResponse rather than straight to HandleError, so that one
            // message can be filtered out first.
            _errorInteractionSubscription =
                 ModuleMenuViewModel.ErrorInteraction.WeakSubscribe(HandleResponse);

            _progressInteractionSubscription =
                  ModuleMenuViewModel.ProgressInteraction.WeakSubscribe(this.ProgressAction);

            _confirmInteractionSubscription =
                  ModuleMenuViewModel.ConfirmInteraction.WeakSubscribe(this.ConfirmAction);

            // Push registration runs only when Play services are usable; socket signalling and the
            // remaining steps run either way.
            if (IsPlayServiceAvailable())
            {
                var intent = new Intent(this, typeof(CareRegistrationIntentService));
                this.StartService(intent);


            }
            StartSocketService();
            DroidUtils.DeleteOldApp(this);

            RequestPermissions();
        }

        private void RequestPermissions()
        {
            var permissions = new string[]
            {
                Manifest.Permission.AccessCoarseLocation,
                Manifest.Permission.AccessFineLocation,
                Manifest.Permission.WriteExternalStorage,
                Manifest.Permission.Camera,
                Manifest.Permission.AccessLocationExtraCommands,
                Manifest.Permission.AccessNetworkState,
                Manifest.Permission.Bluetooth,
                Manifest.Permission.BluetoothAdmin,
                Manifest.Permission.DevicePower,
                Manifest.Permission.Internet,
                Manifest.Permission.Vibrate,
                Manifest.Permission.WakeLock,
                Manifest.Permission.ReadExternalStorage,
                Manifest.Permission.InstallPackages,
                Manifest.Permission.DeletePackages,
                Manifest.Permission.ReadLogs,
                Manifest.Permission.ChangeWifiState,
                Manifest.Permission.RecordAudio,

            };

            // The whole list is requested in one call with request code 0.
            this.RequestAllPermission(permissions, 0);
        }

        private void StartSocketService()
        {
            // Signalling needs a site, so nothing starts while DomainUrl is null or empty; errors
            // reported by StartSignalling are shown through the video app's Alert.
            if (!string.IsNullOrEmpty(Cirrious.CrossCore.Mvx.GetSingleton<IAppSettings>().DomainUrl))
            {
                var videoApp = VideoMeetingApp.Instance;
                videoApp.StartSignalling((error) =>
                {
                    videoApp.Alert(error);
                });
            }
        }

        #region Navigation

        protected override void OnResume()
        {

            ModuleMenuViewModel.CommandOnResume.Execute();

            // FirstOrDefault gives null when no AddMyCalendar module is listed, and that null is
            // what Remove receives; otherwise only the first match is removed. This runs after
            // CommandOnResume, so an entry that the command adds before returning is still taken
            // out.
            ModuleMenuViewModel.ShowedModules.Remove(ModuleMenuViewModel.ShowedModules.FirstOrDefault(x => x.Type == CareModuleType.AddMyCalendar));

            base.OnResume();

        }

        #endregion Navigation

        public bool IsPlayServiceAvailable()
        {

            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            // Every code other than Success counts as unavailable and is only traced, so push
            // registration is skipped.
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                Mvx.Trace("Push services no avialable {0}", resultCode);
                return false;
            }
            else
            {
                return true;
            }
        }

        private void HandleResponse(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<ErrorMessage> e)
        {
            // An error whose text equals the Local() form of "NotHaveAccessToCalendar" is dropped
            // without a dialog, and every other error goes to HandleError. The match is on exact
            // text, so both sides must produce the same Local() string.
            if (!e.Value.Contents.Equals("NotHaveAccessToCalendar".Local()))
            {
                this.HandleError(sender, e);

            }
        }

        public void ProgressAction(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<ProgressMessage> e)
        {
            // The interaction may be raised off the UI thread, so the dialog call is posted to it;
            // the progress value is shown against a maximum of 100.
            RunOnUiThread(() => AlertView.ShowProgress(e.Value.Title, e.Value.Progress, 100, e.Value.CancelAction));
        }

        private void ConfirmAction(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<ConfirmMessage> e)
        {
            RunOnUiThread(() =>
            {
                // With no cancel action there is nothing for a No button to run, so a one-button
                // confirm is shown; otherwise a Yes/No dialog wires both actions.
                if (e.Value.OnCancelAction == null)
                    AlertView.ShowConfirm(e.Value.Title, e.Value.Contents, string.Empty, e.Value.OnConfirmAction);
                else
                    AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction, e.Value.OnCancelAction);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


    }
}
