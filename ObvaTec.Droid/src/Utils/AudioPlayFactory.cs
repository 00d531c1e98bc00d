/*
 * Hands out a new, independent AudioPlay on each Create call, so every caller gets its own player.
 */
using ObvaTec.Common.Services.Sound;
using Android.Media;

namespace ObvaTec.Droid.Utils
{
    public class AudioPlayFactory : IAudioPlayFactory
    {
        #region IAudioPlayFactory implementation

        public IAudioPlay Create(string url)
        {
            return new AudioPlay();
        }

        #endregion
    }
}
