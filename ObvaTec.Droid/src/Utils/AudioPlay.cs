/*
 * Plays one sound at a time on the main thread and keeps the current MediaPlayer in a field.
 * Starting a new sound first stops and releases the previous one, and Stop releases it. The
 * parameterless Play picks the calendar sound from settings, or else the system alarm tone.
 */
using System;
using ObvaTec.Common.Services.Sound;
using Android.Content;
using Android.Net;
using Android.Media;
using ObvaTec.Common.Services;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Core;
using Android.OS;

namespace ObvaTec.Droid.Utils
{
    public class AudioPlay : MvxMainThreadDispatchingObject, IAudioPlay
    {
        /// <summary>
        /// Player currently owned by this instance; null when nothing is loaded or after it was
        /// released.
        /// </summary>
        MediaPlayer _player = null;

        public void Play()
        {
            var context = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            var appSettings = Mvx.GetSingleton<IAppSettings>();
            var uri = Android.Net.Uri.Parse("");
            // A non-empty setting is parsed as the sound URI; an empty or null one falls back to
            // the system's default alarm sound.
            if (!string.IsNullOrEmpty(appSettings.CalendarSound))
            {
                uri = Android.Net.Uri.Parse(appSettings.CalendarSound);
            }
            else
            {
                uri = RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
            }

            Play(MediaPlayer.Create(context, uri));
        }

        public void Play(MediaPlayer player)
        {
            InvokeOnMainThread(() =>
            {
                try
                {
                    // Releasing the previous player first keeps at most one live player per
                    // instance. If the player passed in is null, the next call on it throws and
                    // the catch below handles it, leaving _player null.
                    DoStop();

                    _player = player;
                    _player.SetAudioStreamType(Stream.Music);
                    _player.Start();
                }
                catch (System.Exception exc)
                {
                    Console.Out.WriteLine(exc.StackTrace);
                }
            });
        }

        public void Stop()
        {
            InvokeOnMainThread(DoStop);
        }

        private void DoStop()
        {
            if (_player == null)
            {
                return;
            }

            // Stopping and releasing errors are swallowed; on success the field is nulled, so
            // later Stop calls become no-ops.
            try
            {
                if (_player.IsPlaying)
                {
                    _player.Stop();
                }

                _player.Release();
                _player = null;
            }
            catch
            {
            }
        }
    }
}
