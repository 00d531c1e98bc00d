/*
 * Plays, opens or displays the file that the AudioListViewModel marks as current. Data binding
 * pushes the view model's CurrentFile into the AudioFile setter, which tears down any previous
 * MediaPlayer and then handles the new file in one of three ways: audio plays in place, a PDF goes
 * to an external viewer, and anything else is drawn as an image. The same binding drives
 * WakeLockHelper through HasValueValueConverter, so the screen lock is held exactly while a file
 * is current. Stopping is always requested through the view model's StopCommand, whether on
 * completion, on pause or when the player cannot be created.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Java.IO;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.ViewModels;
using Android.Content;
using Android.Views;
using Java.Lang;
using Throwable = System.Exception;
using Thread = System.Threading.Thread;

namespace ObvaTec.Droid.UI.Main
{
    [MvxViewFor(typeof(AudioListViewModel))]
    [Activity(Label = "Fensabex Care",
    Theme = "@android:style/Theme.Black.NoTitleBar",
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AudioListActivity : BaseActivity
    {
		/// <summary>
		/// Its Lock property is bound to CurrentFile, so it never needs to be set by hand in this
		/// class.
		/// </summary>
		WakeLockHelper _wakeLockHelper;
        ImageScaleView fullImageView;
        private ImageButton _btnPlay;
        /// <summary>
        /// Last file received from the binding; comparing against it keeps a repeated notification
        /// from restarting playback.
        /// </summary>
        private AudioFileDescription _audioFile;
        /// <summary>
        /// Non-null only while an audio file is loaded; EnsureMediaPlayerStopped unsubscribes,
        /// stops, disposes and clears it.
        /// </summary>
        private MediaPlayer _mediaPlayer;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CareActivityExtensionMethods.RegisterWithPresenter(this);
            SetContentView(Resource.Layout.audio_file_list);
            _btnPlay = FindViewById<ImageButton>(Resource.Id.btnPlay);

            _wakeLockHelper = new WakeLockHelper(this);

            var bindingSet = this.CreateBindingSet<AudioListActivity, AudioListViewModel>();
            bindingSet.Bind<AudioListActivity>(this).For(v => v.AudioFile).To(vm => vm.CurrentFile);
            // The converter maps any non-null CurrentFile to true, which acquires the wake lock,
            // and a null CurrentFile to false, which releases it.
            bindingSet.Bind<WakeLockHelper>(_wakeLockHelper).For(v => v.Lock).To(vm => vm.CurrentFile).WithConversion(new HasValueValueConverter(), null);
            bindingSet.Apply();
        }

        public AudioFileDescription AudioFile
        {
            get { return _audioFile; }
            set
            {
                if (_audioFile == value)
                {
                    return;
                }
                _audioFile = value;
                // start data file
                StartMediaPlayer(_audioFile);
            }
        }

        /// <summary>
        /// Leaving the foreground only asks the view model to stop; the player is released here
        /// only when a later AudioFile value arrives.
        /// </summary>
        protected override void OnPause()
        {
            CallViewModelStop();
            base.OnPause();
        }

        /// <summary>
        /// Back is routed to the view model's CancelCommand instead of the base handler, so the
        /// view model decides whether and how to leave.
        /// </summary>
        public override void OnBackPressed()
        {
            ((AudioListViewModel)ViewModel).CancelCommand.Execute();
        }

        private void EnsureMediaPlayerStopped()
        {
            if (_mediaPlayer == null)
                return;
            // The handler is detached before Stop so that tearing down this player cannot raise a
            // stop request. Calling the method with no player does nothing.
            _mediaPlayer.Completion -= MediaPlayerOnCompletion;
            _mediaPlayer.Stop();
            _mediaPlayer.Dispose();
            _mediaPlayer = null;
        }

        private void MediaPlayerOnCompletion(object sender, EventArgs eventArgs)
        {
            CallViewModelStop();
        }

        private void CallViewModelStop()
        {
            ((AudioListViewModel)ViewModel).StopCommand.Execute();
        }

        /// <summary>
        /// Runs on every AudioFile change; a null file just stops the old player and leaves the
        /// rest of the screen as it was.
        /// </summary>
        private void StartMediaPlayer(AudioFileDescription audioFileDescription)
        {
            EnsureMediaPlayerStopped();
            if (audioFileDescription == null)
                return;
            var path = audioFileDescription.LocalFilePath().ToFullLocalFilePath();

            var file = new Java.IO.File(path);
            // The existence check only traces: the format prints the length as {1} and the path as
            // {0}, and a missing file still goes on to the branches below.
            if (file.Exists())
            {
                Cirrious.CrossCore.Mvx.Trace("File exists with length {1} ({0})", path, file.Length());
            }

            var uri = Android.Net.Uri.FromFile(file);

            if (audioFileDescription.IsAudio)
            {

                // MediaPlayer.Create returns null when it cannot prepare the source, for example
                // for an unreadable file; that case is reported as a stop.
                _mediaPlayer = MediaPlayer.Create(this, uri);
                if (_mediaPlayer == null)
                {
                    CallViewModelStop();
                    return;
                }

                // With looping off, Completion fires once at the end of the track and leads to the
                // same stop path as OnPause.
                _mediaPlayer.Looping = false;
                _mediaPlayer.Completion += MediaPlayerOnCompletion;
                _mediaPlayer.Start();
                _btnPlay.SetImageResource(Resource.Drawable.btnPause);
                ((AudioListViewModel)ViewModel).IsPlayingAudio = true;
                // Both handlers are removed before Pause is attached, so exactly one toggle
                // handler is on the button even if the previous file left Resume subscribed.
                _btnPlay.Click -= PauseMediaPlayer;
                _btnPlay.Click -= ResumeMediaPlayer;
                _btnPlay.Click += PauseMediaPlayer;

            }

            else if(audioFileDescription.IsPDF)
            {
                // PDFs are shown by whatever app handles ACTION_VIEW for application/pdf; no
                // player is created and IsPlayingAudio is left unchanged.
                var uri1 = Android.Net.Uri.FromFile(
                    new Java.IO.File(path));
                var pdfIntent = new Intent(Intent.ActionView);
                pdfIntent.SetDataAndType(uri1, "application/pdf");
                this.StartActivity(pdfIntent);

            }

            else
            {
                ((AudioListViewModel)ViewModel).IsPlayingAudio = false;
                // Earlier images are removed first, so the layout holds only the current file's
                // picture.
                var contentLayoutId = this.FindViewById(Resource.Id.myLinearLayoutImages) as LinearLayout;
                contentLayoutId.RemoveAllViews();
                // draw image of file
                var drawable = Resources.GetDrawable(Resource.Drawable.MeasurementChoice);
                drawable = Drawable.CreateFromPath(path);
                fullImageView = new ImageScaleView(this, drawable);
                contentLayoutId.AddView(fullImageView);
            }
        }

        /// <summary>
        /// The button toggles by swapping its own click handler: pausing attaches Resume, and
        /// resuming attaches Pause again.
        /// </summary>
        private void PauseMediaPlayer(object sender, EventArgs e)
        {
            if (_mediaPlayer != null && _mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Pause();
                _btnPlay.SetImageResource(Resource.Drawable.btnPlay);
                _btnPlay.Click -= PauseMediaPlayer;
                _btnPlay.Click += ResumeMediaPlayer;
            }
        }

        private void ResumeMediaPlayer(object sender, EventArgs e)
        {
            if (_mediaPlayer != null)
            {
                _mediaPlayer.Start();
                _btnPlay.SetImageResource(Resource.Drawable.btnPause);
                _btnPlay.Click -= ResumeMediaPlayer;
                _btnPlay.Click += PauseMediaPlayer;
            }
        }
    }

    /// <summary>
    /// Returns true for any non-null value and false for null; only the forward direction is
    /// implemented.
    /// </summary>
    public class HasValueValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null;
        }
    }
}
