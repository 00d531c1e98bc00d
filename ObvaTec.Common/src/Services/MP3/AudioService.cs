/*
 * Audio file contracts. IAudioPaths gives the download folder. IAudioStoreService synchronises a
 * file list from a site URL, filters descriptions down to the files available, and reads a file's
 * bytes.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.MP3;
using Cirrious.MvvmCross.Plugins.File;

namespace ObvaTec.Common.Services.MP3
{
	public interface IAudioPaths
	{
		string DownloadFolder { get; }
	}

	public interface IAudioStoreService
	{
		void Synchronise (string siteUrl, List<AudioFileDescription> files, Action success, Action<Exception> error);

		List<AudioFileDescription> Available (List<AudioFileDescription> audioFileDescriptions);

		byte[] GetAllBytes(string fileName);
	}
}
