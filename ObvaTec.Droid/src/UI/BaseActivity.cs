/*
 * Base class for the app's MvvmCross activities that ties lifecycle events to shared app state. It
 * picks the theme before creation and tracks App.isForegroundMode. On each resume it reports the
 * screen to analytics, subscribes the connection icon, and refreshes the profile picture from
 * cache and network. Pause and stop mark data for reloading from the server, and stop also saves
 * the event repository. HandleError and HandleMessage are public handlers that turn view-model
 * messages into dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Droid.Views;

using Android.Graphics;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;

using ObvaTec.Droid.UI.Utils;
using ObvaTec.Common;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Services;

using Cirrious.MvvmCross.Plugins.Color;
using Cirrious.CrossCore.Droid.Interfaces;

using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using Android.Views.InputMethods;
using Android.App;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.Utils;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Analytics;

namespace ObvaTec.Droid.UI
{
    public class BaseActivity : MvxActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate so the chosen theme applies to every view the activity
            // inflates.
            ThemeHelper.ChooseTheme(this);
            base.OnCreate(bundle);
        }

        protected override void OnStart()
        {
            base.OnStart();
            App.isForegroundMode = true;
        }

        protected override void OnResume()
        {
            // Reported before base.OnResume. The screen name is the runtime type, so each subclass
            // is tracked under its own name.
            AddAnalytics();
            base.OnResume();
            App.isForegroundMode = true;

            var baseVM = this.ViewModel as BaseViewModel;
            // Subscribed on every resume, then called once with the video meeting app's current
            // state so the icon is correct before any event arrives.
            baseVM.ChangeIconSignalling.Occurred += HandleIconSignalling;
            HandleIconSignalling(null, new Cirrious.CrossCore.Core.MvxValueEventArgs<bool>(Mvx.GetSingleton<Common.Services.VideoMeeting.Interfaces.IVideoMeetingApp>().isConnected));

            // A cached picture is shown at once; the download below replaces it when it succeeds.
            var profileLocation = UIUtils.GetUserProfileImage(baseVM.UserId);
            if (!string.IsNullOrEmpty(profileLocation))
            {
                baseVM.DefaultProfileUrl = profileLocation;
            }

            DownloadProfileImage();
        }

        /// <summary>
        /// async void, so OnResume does not wait for it. After a failed download the cached path
        /// stays; if saving fails, DefaultProfileUrl becomes "".
        /// </summary>
        private async void DownloadProfileImage()
        {
            var baseViewModel = this.ViewModel as BaseViewModel;
            var imgBytes = await UIUtils.DownloadProfileImage(baseViewModel.ImageProfileUrl);
            if (imgBytes != null)
            {
                baseViewModel.DefaultProfileUrl = UIUtils.SaveUserProfileImage(baseViewModel.UserId, imgBytes);
            }
        }

        private void CheckGoogleServices()
        {
            if (!this.IsGooglePlayInstalled())
            {
                AlertView.ShowConfirm(string.Empty,
                                      "GooglePlayRequired".Local(),
                                      null,
                                      "Install".Local(),
                                      () =>
                                      {
                    this.InstallGooglePlay();
                });
            }
        }

        void AddAnalytics()
        {
            var metrics = new Dictionary<string, string>();
            metrics.Add(AnalyticsEventNames.USERNAME, Mvx.GetSingleton<IAppSettings>().UserName);
            metrics.Add(AnalyticsEventNames.IN_VIEW, this.GetType().ToString());
            Cirrious.CrossCore.Mvx.GetSingleton<IInsightsService>().ReportMessage("Track", metrics);
        }

        protected override void OnPause()
        {
            base.OnPause();
            (this.ViewModel as BaseViewModel).ChangeIconSignalling.Occurred -= HandleIconSignalling;
            App.isForegroundMode = false;
            // Both pause and stop flag a reload, so returning to any screen fetches fresh data.
            Mvx.GetSingleton<IAppSettings>().RequireReloadFromServer = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            Mvx.GetSingleton<IAppSettings>().RequireReloadFromServer = true;
            // Persists repository data each time the activity stops.
            Mvx.GetSingleton<IEventRepository>().SaveData();
        }

        private void clearReferences()
        {
            var currActivity = (MvxActivity)App.CallServiceInstance;
            if (currActivity != null && currActivity.Equals(this))
                App.CallServiceInstance = this;
        }

        public virtual void HandleError(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<Common.Interaction.Error.ErrorMessage> e)
        {
            var baseVM = this.ViewModel as BaseViewModel;
            // Ends the view model's submitting state before any dialog is shown, so the UI is not
            // left busy.
            baseVM.CommandEndSubmitting.Execute();

            if (e.Value.OnCancelAction != null)
            {
                // A cancel action means the error offers two choices. If the text contains the
                // localized "UpdateNotification" string, a single Install confirmation is shown
                // instead of the try again / new server choice.
                if (e.Value.Contents.Contains("UpdateNotification".Local()))
                {
                    AlertView.ShowConfirm(e.Value.Title,
                                          e.Value.Contents,
                                          "Install".Local(),
                                          e.Value.OnFinishAction);
                }
                else {
                    AlertView.ShowYesNo(e.Value.Title,
                                        e.Value.Contents,
                                        "tryagain".Local(),
                                        "newserver".Local(),
                                        e.Value.OnFinishAction,
                                        e.Value.OnCancelAction);
                }
            }
            else if (e.Value.Color != null)
            {
                // A color on the message selects the colored single-button alert; otherwise the
                // plain alert below is shown.
                AlertView.Show(e.Value.Title,
                               e.Value.Contents,
                               e.Value.Color,
                               "Close".Local(),
                               e.Value.OnFinishAction);
            }
            else
            {
                AlertView.Show(e.Value.Title,
                               e.Value.Contents,
                               "Close".Local(),
                               e.Value.OnFinishAction);
            }
        }

        public void HandleMessage(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<Common.Interaction.Confirm.ConfirmMessage> e)
        {
            if (e.Value.Color != null)
                AlertView.Show(e.Value.Title, e.Value.Contents, e.Value.Color, "Close".Local(), e.Value.OnConfirmAction);
            else
                AlertView.Show(e.Value.Title,
                                e.Value.Contents,
                                "Close".Local(),
                                e.Value.OnConfirmAction);
        }

        public void HandleIconSignalling(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<bool> e)
        {
            var signal = FindViewById<ImageView>(Resource.Id.title_bar_menu_iv_icon);
            if (signal == null)
                return;

            var reachability = Mvx.GetSingleton<IReachabilityEx>();

            var isConnected = e.Value;
            // An available internet connection overrides the event value, so the icon shows
            // connected even when the event reports false.
            if (reachability != null && reachability.HasInternetConnection)
            {
                isConnected = true;
            }

            // Compares the exact runtime type, so a subclass of EarlyDetectionActivity does not
            // trigger the online user refresh.
            if (this.GetType().UnderlyingSystemType == typeof(EarlyDetectionActivity))
                (this.ViewModel as EarlyDetectionViewModel).CommandUpdateOnlineUser.Execute();

            if (isConnected)
                signal.SetImageResource(Resource.Drawable.dialogo);
            else
                signal.SetImageResource(Resource.Drawable.dialogo_off);
        }

        /// <summary>
        /// Any touch while a view has focus hides the soft keyboard. Errors are swallowed, and the
        /// event is still dispatched.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            try
            {
                if (CurrentFocus != null)
                {
                    var inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                }
            }
            catch
            {
                return base.DispatchTouchEvent(ev);
            }

            return base.DispatchTouchEvent(ev);
        }

        protected void RequestPermission(string permission, int requestCode = 0)
        {
            // Runtime permission requests exist from API level 23; below it nothing is requested.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                RequestPermissions(new string[] { permission }, requestCode);
            }
        }

        protected void RequestAllPermission(string[] permissions, int requestCode = 0)
        {
            if (permissions != null && permissions.Length > 0)
            {
                // Set when at least one permission is not granted; the whole array is then
                // requested, not just the missing ones.
                bool hasUnauthorizePermistion = false;
                try
                {
                    foreach (var permission in permissions)
                    {
                        if (this.CheckSelfPermission(permission) != Android.Content.PM.Permission.Granted)
                        {
                            hasUnauthorizePermistion = true;
                            break;
                        }
                    }
                }
                catch (Exception)
                { }
                
                // If CheckSelfPermission throws, the flag keeps the value it had so far, so
                // nothing may be requested.
                if (hasUnauthorizePermistion)
                    RequestPermissions(permissions, requestCode);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Only forwards to the base; no result is acted on here.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
        }
    }
}
