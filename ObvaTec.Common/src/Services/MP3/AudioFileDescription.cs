/*
 * Maps audio and document descriptors to local file paths and download URLs. Local files sit in
 * the platform's download folder, named by Guid with the extension taken from FileName. The file
 * store and path provider are resolved from the Mvx container on first use and cached in static
 * fields.
 */
using ObvaTec.Common.Services.Repository;
using Newtonsoft.Json;
using System;

namespace ObvaTec.Common.Services.MP3
{
	public static class AudioFileDescriptionExtensionMethods
	{
        static IAudioPaths _audioPaths;
        static Cirrious.MvvmCross.Plugins.File.IMvxFileStore _fileStore;

        static IAudioPaths AudioPaths { 
            get {
                // Resolved lazily, so the container must have IAudioPaths registered before any
                // path is first requested.
                _audioPaths = _audioPaths ?? Cirrious.CrossCore.Mvx.Resolve<IAudioPaths>();
                return _audioPaths;
            } 
        }

        public static string DownloadFolder {
            get {
                return AudioPaths.DownloadFolder;
            } 
        }

        public static string DownloadTempFilePath
		{
			// One shared temp path, so only one download can be in progress at a time.
			get{ return DownloadFolder + "/tempFile.mp3";}
		}
        /// <summary>
        /// Names the file by Guid and keeps the last four characters of FileName as the extension.
        /// For example, "a.pdf" with Guid "g" gives "{folder}/g.pdf". Names shorter than five
        /// characters, or ending in exactly ".mp3", give "{folder}/g.mp3".
        /// </summary>
        public static string LocalFilePath(this AudioFileDescription audioFileDescription)
		{
			if (audioFileDescription.FileName.Length < 5)
			{
                return $"{DownloadFolder}/{audioFileDescription.Guid}.mp3";
			}
			if (audioFileDescription.FileName.Substring(audioFileDescription.FileName.Length - 4).Equals(".mp3"))
			{
                return $"{DownloadFolder}/{audioFileDescription.Guid}.mp3";
			}
            return $"{DownloadFolder}/{audioFileDescription.Guid}{audioFileDescription.FileName.Substring(audioFileDescription.FileName.Length - 4)}";
		}

        static Cirrious.MvvmCross.Plugins.File.IMvxFileStore FileStore { 
            get {
                _fileStore = _fileStore ?? Cirrious.CrossCore.Mvx.Resolve<Cirrious.MvvmCross.Plugins.File.IMvxFileStore>();
                return _fileStore;
            } 
        }

        public static string ToFullLocalFilePath(this string rawFilePath)
        {
            return FileStore.NativePath(rawFilePath);
        }

		/// <summary>
		/// Returns the path unchanged.
		/// </summary>
		public static string TrimLocalFilePath(this string rawFilePath)
		{
			return rawFilePath;
		}

		/// <summary>
		/// siteBaseUrl is joined with no separator, so it must end with its own slash.
		/// </summary>
		public static string NetworkUrl(this AudioFileDescription audioFileDescription, string siteBaseUrl)
		{
			return $@"{siteBaseUrl}acute/index/download/id/{audioFileDescription.Id}/guid/{audioFileDescription.Guid}";
		}
	}

    public class AudioFileDescription : ICSVTable
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("filename")]
        public string FileName { get; set; }
        [JsonProperty("guid")]
        public string Guid { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
		/// <summary>
		/// Lower-cases FileName first, so ".MP3" and ".PDF" also match.
		/// </summary>
		public bool IsAudio { get { return FileName.ToLower().EndsWith(".mp3"); } }
		public bool IsPDF { get { return FileName.ToLower().EndsWith(".pdf"); } }
	}
}
