/*
 * Runs a video meeting screen for VideoViewModel through the shared VideoMeetingApp.Instance. On
 * creation it loads native codec libraries, starts local media into a video container and, once
 * that reports no error, starts the conference. The containers and the media and conference flags
 * are static, so a later activity instance reuses the container and state left by an earlier one.
 * Containers are attached to this activity's layout on resume and detached on pause.
 * VideoMeetingApp callbacks open, close, show and hide a WebView that displays a shared form, and
 * leaving stops the conference, then local media, then finishes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels.VideoMeeting;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.VideoMeeting;
using Android.Widget;
using ObvaTec.Common.Services;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Graphics;
using FM.IceLink.WebRTC;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.Analytics;
using Android.Views;
using Cirrious.CrossCore;
using System;
namespace ObvaTec.Droid.UI.VideoMeeting
{
    [MvxViewFor(typeof(VideoViewModel))]
    [Activity(Label = "Fensabex Care", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false)]
    public class VideoView : BaseActivity
	{
		#region Instance Props
        private VideoMeetingApp _videoMeetingApp;
        public VideoViewModel VideoViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<VideoViewModel>(typeof(VideoViewModel)); }
        }
        #endregion
        #region Static props
        /// <summary>
        /// Static, so they outlive one activity instance; the first instance's containers are kept
        /// and reused by later ones.
        /// </summary>
        private static RelativeLayout _videoContainer;
        private static RelativeLayout _formShareContainer;
        #endregion
        #region Private properties
        private LinearLayout _videoLayout;
        private WebView _videoFormSharing;
        /// <summary>
        /// Static flags shared by all instances; they are set before the asynchronous start calls
        /// and cleared before the stop calls.
        /// </summary>
        private static bool _localMediaStarted;
        private static bool _conferenceStarted;
        private GestureDetector _gestureDetector;
        private Button _leaveButton;
        /// <summary>
        /// Guards OpenFormSharing so that repeated opens are ignored until CloseFormSharing resets
        /// it.
        /// </summary>
        private bool _openFormSharingCalled;
        #endregion
        #region Overrides
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Requested before SetContentView, which Android requires for window features.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            if (DroidUtils.isPhone()) { SetContentView(Resource.Layout.VideoChatPhone); }
            else { SetContentView(Resource.Layout.VideoChatTablet); }

		    _gestureDetector = new GestureDetector(this, new OnGestureListener());
            LoadLibraries();

            _videoLayout = FindViewById<LinearLayout>(Resource.Id.videoFrame);
            var videoCont = FindViewById<RelativeLayout>(Resource.Id.videoContainer);
            // Only the first instance stores its container; later instances keep the stored one,
            // and their own freshly inflated copy is just removed from the layout.
            if (_videoContainer == null)
                _videoContainer = videoCont;
            // Detached here and reattached in OnResume, so the stored static container is the one
            // shown.
            _videoLayout.RemoveView(videoCont);

            var formShareCont = FindViewById<RelativeLayout>(Resource.Id.formSharingContainer);
            if (_formShareContainer == null)
                _formShareContainer = formShareCont;
            _videoLayout.RemoveView(formShareCont);

            InstanceButtons();

		    Toast.MakeText(this, "DoubleTapSwitchCamera".Local(), ToastLength.Short).Show();

            // Skipped when an earlier instance already started local media, since the flag is
            // static.
            if (!_localMediaStarted) StartLocalMedia();

            // These += subscriptions on the shared instance are paired with -= in OnDestroy;
            // otherwise the singleton would keep calling into destroyed activities.
            _videoMeetingApp = VideoMeetingApp.Instance;
            // Subscribe Actions
            _videoMeetingApp.LeaveMeetingCallback += LeaveMeeting;
            _videoMeetingApp.OpenFormSharingCallback += OpenFormSharing;
            _videoMeetingApp.CloseFormSharingCallback += CloseFormSharing;
            _videoMeetingApp.ShowFormSharingCallback += ShowFormSharing;
            _videoMeetingApp.HideFormSharingCallback += HideFormSharing;
            InstanceVideoView();
        }
        private void InstanceVideoView()
        {
            // The WebView is added to the static form-sharing container, which may belong to an
            // earlier instance; OnDestroy removes it again.
            _videoFormSharing = new WebView(this);
            _videoFormSharing.Background = new ColorDrawable(Color.Red);
            _formShareContainer.AddView(_videoFormSharing, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        private void OpenFormSharing(string url)
        {
            // The view changes run through RunOnUiThread, so they execute on the UI thread
            // whichever thread invokes the callback.
            RunOnUiThread(() =>
            {
                if (!_openFormSharingCalled)
                {
                    _openFormSharingCalled = true;

                    _formShareContainer.Visibility = ViewStates.Visible;
                    PrepareFormSharing();
                    _videoFormSharing.OnResume();
                    // Cookie, JavaScript and client setup in PrepareFormSharing happen before
                    // loading, so the first page already gets them.
                    _videoFormSharing.LoadUrl(url);
                }
            });
        }
        private void PrepareFormSharing()
        {
            // Activate JavaScript
            _videoFormSharing.Settings.JavaScriptEnabled = true;
            // Workaround to enable and clean cookies in Android WebView
            CookieSyncManager.CreateInstance(this);
            var cookieManager = CookieManager.Instance;
            // Clears all cookies, then re-enables them, so each shared form starts without cookies
            // from a previous session.
            cookieManager.RemoveAllCookie();
            cookieManager.SetAcceptCookie(true);

            // Setting a plain WebViewClient keeps link navigation inside this WebView instead of
            // handing it to a browser.
            _videoFormSharing.SetWebViewClient(new WebViewClient());
        }
        private void CloseFormSharing()
        {
            RunOnUiThread(() =>
            {
                _formShareContainer.Visibility = ViewStates.Gone;
                // Loading about:blank drops the shared page, and OnPause halts the WebView; the
                // flag reset allows the next OpenFormSharing.
                _videoFormSharing.LoadUrl("about:blank");
                _videoFormSharing.OnPause();
                _openFormSharingCalled = false;
            });
        }
        private void ShowFormSharing()
        {
            RunOnUiThread(() =>
            {
                // Show and Hide only toggle visibility; unlike open and close, they keep the
                // loaded page.
                _formShareContainer.Visibility = ViewStates.Visible;
            });
        }
        private void HideFormSharing()
        {
            RunOnUiThread(() =>
            {
                _formShareContainer.Visibility = ViewStates.Gone;
            });
        }
        private void InstanceButtons()
		{
		    _leaveButton = FindViewById<Button>(Resource.Id.btnLeave);
            _leaveButton.Click += LeaveButtonClick;
		}
        public override void OnBackPressed()
        {
            // Replaces the default back behaviour: StopConference chains into StopLocalMedia,
            // whose path ends in Finish. The view model's CancelCommand is not executed on this
            // path.
            StopConference();
        }

        protected override void OnPause()
        {
            if (_localMediaStarted) VideoMeetingApp.Instance.PauseLocalVideo();
            if (_videoContainer != null)
            {
                // Detaching both static containers on pause lets another instance attach them to
                // its own layout when it resumes.
                _videoLayout.RemoveView(_videoContainer);
                _videoLayout.RemoveView(_formShareContainer);
            }

            base.OnPause();
        }
        protected override void OnResume()
        {
            // Base resume runs first, then the static containers are reattached to this instance's
            // layout.
            base.OnResume();
            if (_videoContainer != null)
            {
                _videoLayout.AddView(_videoContainer);
                // The form-sharing container is explicitly removed from any current parent,
                // because a view with a parent cannot be added again.
                if (_formShareContainer.Parent != null){(_formShareContainer.Parent as ViewGroup).RemoveView(_formShareContainer);}
                _videoLayout.AddView(_formShareContainer);
            }
            if (_localMediaStarted) VideoMeetingApp.Instance.ResumeLocalVideo();
        }
        protected override void OnDestroy()
        {
            if (_videoMeetingApp != null)
            {
                _videoMeetingApp.LeaveMeetingCallback -= LeaveMeeting;
                _videoMeetingApp.OpenFormSharingCallback -= OpenFormSharing;
                _videoMeetingApp.CloseFormSharingCallback -= CloseFormSharing;
                _videoMeetingApp.ShowFormSharingCallback -= ShowFormSharing;
                _videoMeetingApp.HideFormSharingCallback -= HideFormSharing;
            }
            if (_formShareContainer != null)
            {
                if (_videoFormSharing != null) _formShareContainer.RemoveView(_videoFormSharing);
                // Cleared only if this activity created the container, so a container owned by
                // another instance survives.
                if (_formShareContainer.Context == this) _formShareContainer = null;
            }
            base.OnDestroy();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The gesture detector gets the event first; the base handler runs only when the
            // detector does not consume it.
            return (_gestureDetector != null && _gestureDetector.OnTouchEvent(e)) || base.OnTouchEvent(e);
        }
        #endregion
        #region Private Method
        private void LeaveButtonClick(object sender, EventArgs e)
        {
            LeaveMeeting();
        }
        private void LeaveMeeting()
        {
            // Hangup stops the conference and media before CancelCommand runs on the view model
            // and the activity finishes.
            Hangup();
            VideoViewModel.CancelCommand.Execute();
            Finish();
        }
        private void Hangup()
        {
            // Each branch runs only when its static flag is set, so a hangup with nothing started
            // does nothing.
            if (_conferenceStarted)
            {
                StopConference();
                _conferenceStarted = false;
            }
            if (_localMediaStarted)
            {
                StopLocalMedia();
                _localMediaStarted = false;
            }
        }
        private void LoadLibraries()
        {
            try
            {
                Java.Lang.JavaSystem.LoadLibrary("opus");
                Java.Lang.JavaSystem.LoadLibrary("opusJNI");
                Java.Lang.JavaSystem.LoadLibrary("vpx");
                Java.Lang.JavaSystem.LoadLibrary("vpxJNI");
                Java.Lang.JavaSystem.LoadLibrary("audioprocessing");
                Java.Lang.JavaSystem.LoadLibrary("audioprocessingJNI");
            }
            catch (Java.Lang.UnsatisfiedLinkError ex)
            {
                // A missing native library is only reported; other exceptions are also reported
                // and raise an alert whose action hangs up and finishes.
                Mvx.GetSingleton<IInsightsService>().ReportError(ex);
            }
            catch (Exception ex)
            {
                Mvx.GetSingleton<IInsightsService>().ReportError(ex);
                VideoMeetingApp.Instance.Alert("ThereAreErrorForLib".Local(), () =>
                {
                    Hangup();
                    Finish();
                });
            }
        }
        private void StartLocalMedia()
        {
            // The media layer's Android context is set to this activity before local media starts.
            DefaultProviders.AndroidContext = this;
            _localMediaStarted = true;
            VideoMeetingApp.Instance.StartLocalMedia(_videoContainer, error =>
            {
                // If local media fails before the conference has started, only an alert is shown
                // and no conference is attempted; otherwise the conference starts once.
                if (error != null && !_conferenceStarted)
                {
                    VideoMeetingApp.Instance.Alert(error, null);
                    return;
                }
                if (!_conferenceStarted) StartConference();
            });
        }
        private void StartConference()
        {
            // Set before the asynchronous start, so a second start request sees it and skips;
            // errors are only shown as alerts.
            _conferenceStarted = true;
            VideoMeetingApp.Instance.StartConference(error =>
            {
                if (error != null)
                {
                    VideoMeetingApp.Instance.Alert(error, null);
                }
            });
        }
        private void StopLocalMedia()
        {
            if (_localMediaStarted)
            {
                _localMediaStarted = false;
                VideoMeetingApp.Instance.StopLocalMedia(error =>
                {
                    // Clearing the static container lets the next meeting store a fresh one in
                    // OnCreate; Finish follows even when stopping reported an error.
                    _videoContainer = null;
                    Finish();
                });
            }
            else { 
                _videoContainer = null;
                Finish();
            }
        }
        private void StopConference()
        {
            if (_conferenceStarted)
            {
                _conferenceStarted = false;
                // Local media is stopped only after the conference stop completes; without a
                // running conference, it is stopped directly.
                VideoMeetingApp.Instance.StopConference(error => { StopLocalMedia(); });
            }
            else StopLocalMedia();
        }
        #endregion
    }

    /// <summary>
    /// Double tap switches to the next video device, which is what the toast shown in OnCreate
    /// announces; returning true consumes the gesture.
    /// </summary>
    public class OnGestureListener : GestureDetector.SimpleOnGestureListener
    {
        public override bool OnDoubleTap(MotionEvent e)
        {
            VideoMeetingApp.Instance.UseNextVideoDevice();
            return true;
        }
    }

}
