/*
 * A single process-wide instance, reached through Instance, holds the signalling-started flag, the
 * local media stream and the current conference between its start and stop calls. Signalling is
 * initialised with this object and a new VideoMeetingService on the first start. Until then, and
 * again after a stop, OnlineUsers and isConnected answer without touching Signalling. The stop
 * methods clear the fields they started. The meeting and form-sharing methods only raise events
 * and do nothing when no handler is subscribed. Alert shows its message on the UI thread of the
 * top activity.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using FM.IceLink.WebRTC;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Droid.Service.VideoMeeting;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Services.VideoMeeting;

namespace ObvaTec.Droid.VideoMeeting
{
    /// <summary>
    /// The video-meeting engine: drives the shared Signalling over socket.io, owns the local camera and
    /// microphone and the IceLink conference, and passes the meeting's form-sharing requests to the
    /// video screen through its callbacks. Signalling callbacks report errors only; the media and
    /// conference callbacks report completion (null = no error).
    /// </summary>
    public class VideoMeetingApp : IVideoMeetingApp
    {
        /// <summary>
        /// Created eagerly; the private constructor means this is the only instance.
        /// </summary>
        public static VideoMeetingApp Instance { get; } = new VideoMeetingApp();

        public event Action LeaveMeetingCallback;
        public event Action<string> OpenFormSharingCallback;
        public event Action CloseFormSharingCallback;
        public event Action ShowFormSharingCallback;
        public event Action HideFormSharingCallback;

        private LocalMediaStream _localMedia;
        private Conference _conference;
        /// <summary>
        /// Set by StartSignalling and cleared by StopSignalling; it decides whether InitSignalling
        /// runs and whether Signalling is read.
        /// </summary>
        private bool _signallingStarted;

        private VideoMeetingApp()
        {
        }

        private static Signalling Signalling
        {
            get { return Signalling.Instance; }
        }

        public List<OnlineUser> OnlineUsers
        {
            // Before signalling starts, this returns a new empty list each time rather than asking
            // Signalling.
            get { return _signallingStarted ? Signalling.OnlineUsers : new List<OnlineUser>(); }
        }

        public bool isConnected
        {
            get { return _signallingStarted && Signalling.isConnected; }
        }

        public void StartSignalling(Action<string> callback)
        {
            try
            {
                // Initialisation runs only when the flag is clear, so a second StartSignalling
                // call runs Start again without initialising again.
                if (!_signallingStarted)
                    Signalling.InitSignalling(this, new VideoMeetingService());
                _signallingStarted = true;
                Signalling.Start(callback);
            }
            catch (Exception ex)
            {
                // An exception from InitSignalling or Start reaches the caller only as its message
                // through the callback; Start gets the same callback for the errors it reports
                // itself.
                callback(ex.Message);
            }
        }

        public void StopSignalling(Action<string> callback)
        {
            // A stop without a prior start returns at once and never calls the callback.
            if (!_signallingStarted)
                return;
            // the next start reads the signed-in user and site again
            _signallingStarted = false;
            try
            {
                Signalling.Stop(callback);
            }
            catch (Exception ex)
            {
                callback(ex.Message);
            }
        }

        public void InviteUser(string user)
        {
            // The same string is passed as all three of StartCall's user arguments.
            Signalling.InviteUser(user, user, user);
        }

        public void CallTo(string to, string toUsername, string toUserFullname, bool newMeeting)
        {
            Signalling.StartCall(to, toUsername, toUserFullname, newMeeting);
        }

        public void CallToCallCenter(Action<object> callbacks)
        {
            Signalling.CallToCallcenter(callbacks);
        }

        public void StartLocalMedia(RelativeLayout container, Action<string> callback)
        {
            try
            {
                // Replaces any stream held before, and reports null on success or the exception's
                // message.
                _localMedia = UserMedia.GetMedia(true, true);
                callback(null);
            }
            catch (Exception ex)
            {
                callback(ex.Message);
            }
        }

        public void StopLocalMedia(Action<string> callback)
        {
            // The callback gets null even when no stream was held.
            if (_localMedia != null)
                _localMedia.Stop();
            _localMedia = null;
            callback(null);
        }

        public void PauseLocalVideo()
        {
            // This and the next two camera methods do nothing while no local stream is held.
            if (_localMedia != null)
                _localMedia.PauseVideo();
        }

        public void ResumeLocalVideo()
        {
            if (_localMedia != null)
                _localMedia.ResumeVideo();
        }

        public void UseNextVideoDevice()
        {
            if (_localMedia != null)
                _localMedia.UseNextVideoDevice();
        }

        public void StartConference(Action<string> callback)
        {
            try
            {
                // Each call wraps a new IceLink conference and attaches it to Signalling,
                // replacing the one held before.
                _conference = new Conference(new FM.IceLink.Conference());
                Signalling.Attach(_conference);
                callback(null);
            }
            catch (Exception ex)
            {
                callback(ex.Message);
            }
        }

        public void StopConference(Action<string> callback)
        {
            try
            {
                // A hang-up failure is only traced, so the conference is still dropped and Detach
                // still runs; Detach receives the callback.
                Signalling.HangUp();
            }
            catch (Exception ex)
            {
                Mvx.Trace("Hang up failed: {0}", ex.Message);
            }
            _conference = null;
            Signalling.Detach(callback);
        }

        public void LeaveMeeting()
        {
            // The null-conditional call means that with no subscriber nothing happens; the four
            // form-sharing methods below work the same way.
            LeaveMeetingCallback?.Invoke();
        }

        public void OpenFormSharing(string url)
        {
            OpenFormSharingCallback?.Invoke(url);
        }

        public void CloseFormSharing()
        {
            CloseFormSharingCallback?.Invoke();
        }

        public void ShowFormSharing()
        {
            ShowFormSharingCallback?.Invoke();
        }

        public void HideFormSharing()
        {
            HideFormSharingCallback?.Invoke();
        }

        public void Alert(string format, Action callbackAction = null, params object[] args)
        {
            // Formats only when arguments are given, so braces in a message without arguments are
            // shown as they are. For example, Alert("{0} left", null, "user1") shows "user1 left".
            var message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            // Shows the message with an empty title on the UI thread of whichever activity is on
            // top when the call runs.
            Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.RunOnUiThread(() =>
                AlertView.Show(string.Empty, message, null, callbackAction));
        }
    }
}
