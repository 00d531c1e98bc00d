/*
 * Implements IAudioPaths on Android by returning the same fixed absolute folder path on every
 * read.
 */
using ObvaTec.Common.Services.MP3;

namespace ObvaTec.Droid.Utils
{
    public class AndroidAudioPaths : IAudioPaths
    {

        public AndroidAudioPaths()
        {
        }

		public string DownloadFolder
		{
			get
			{
				return "/sdcard/FensabexCare/Download";
			}
		}
	}
}
