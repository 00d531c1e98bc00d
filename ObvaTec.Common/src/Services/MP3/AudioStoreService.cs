/*
 * Keeps the download folder in step with a wanted list of file descriptors. It deletes stored
 * files that match none of the wanted Guids and downloads wanted files not yet present. Each
 * download goes through a shared temp file and is then moved to its Guid-based path. The outcome
 * is reported through the success or error callback rather than a returned task.
 */
using ObvaTec.Common.Services.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.File;
using System.IO;
using System.Net;

namespace ObvaTec.Common.Services.MP3
{
	public class AudioStoreService : IAudioStoreService
	{
		private readonly IMvxFileStore _fileStore;
		private readonly IAppSettings _appSettings;

		public AudioStoreService(IMvxFileStore fileStore, IAppSettings appSettings)
		{
			_appSettings = appSettings;
			_fileStore = fileStore;
		}

		public async void Synchronise(string siteUrl, List<AudioFileDescription> toDownload, 
			Action success, Action<Exception> error)
		{

			// A null list is treated as empty, so the sync then deletes every file in the folder.
			toDownload = toDownload ?? new List<AudioFileDescription>();

			await InternalDoSync(siteUrl, toDownload, success, error);
		}

		public List<AudioFileDescription> Available(List<AudioFileDescription> audioFileDescriptions)
		{
			return audioFileDescriptions.Where(x=>_fileStore.Exists(x.LocalFilePath())).ToList();
		}

		public byte[] GetAllBytes(string fileName)
		{
			byte[] soundAllBytes;
            // Returns null when the file cannot be read.
            if (_fileStore.TryReadBinaryFile(fileName,out soundAllBytes))
            {
				return soundAllBytes;
			}
			return null;
		}
			
		private async Task InternalDoSync(string siteUrl, IEnumerable<AudioFileDescription> toDownload,
			Action success, Action<Exception> error)
		{
			try
			{
				// Two descriptors with the same Guid and extension produce the same key.
				// ToDictionary then throws, which ends up in the error callback.
				var toDownloadByFilePath = toDownload.ToDictionary(t => t.LocalFilePath(), t => t);

                _fileStore.EnsureFolderExists(AudioFileDescriptionExtensionMethods.DownloadFolder);
				var existingFilePaths = _fileStore.GetFilesIn(AudioFileDescriptionExtensionMethods.DownloadFolder).Select(x=>x.TrimLocalFilePath());

                // Matching is by substring, since the store may return paths in a different form
                // than LocalFilePath.
                var toDownloadLocalFilePathNotInExisting = toDownloadByFilePath.Where(x =>
				    !existingFilePaths.Any(y => y.Contains(x.Key))
				).ToList();

				// A stored file is kept if its path contains any wanted Guid, whatever its
				// extension.
				var unwantedExistingItems = existingFilePaths.Where(x =>
					!toDownloadByFilePath.Values.Any(y => x.Contains(y.Guid))
				);

				foreach (var filePath in unwantedExistingItems.ToList())
				{
					_fileStore.DeleteFile(filePath);
				}
				foreach (var filePath in toDownloadLocalFilePathNotInExisting)
				{
					// Downloads run one after another because they all share the same temp file.
					await DownloadFile(siteUrl, filePath.Value);
				}
			}
			catch (Exception ex)
			{
				error(ex);
				return;
			}
			// Reached only when nothing threw. Downloads skipped because of a non-success status
			// still count as success.
			success();
		}

		private async Task DownloadFile(string siteUrl, AudioFileDescription audioFileDescription)
		{
			if (_fileStore.Exists(AudioFileDescriptionExtensionMethods.DownloadTempFilePath))
			{
				_fileStore.DeleteFile(AudioFileDescriptionExtensionMethods.DownloadTempFilePath);
			}

			var cookieContainer = new CookieContainer();

			// A header such as "a=1; b=2" yields two cookies scoped to siteUrl. Pieces without
			// exactly one '=' are ignored.
			foreach (var cookieHeader in _appSettings.CookieHeader.Split(';'))
			{
				var trimmedHeader = cookieHeader.Trim();
				if (string.IsNullOrEmpty(trimmedHeader))
				{
					continue;
				}
				var parts = trimmedHeader.Split('=');
				if (parts.Length == 2)
				{

					var cookie = new Cookie(parts[0].Trim(), parts[1].Trim());
					cookieContainer.Add(new Uri(siteUrl), cookie);
				}
			}

			using (var handler = new HttpClientHandler { CookieContainer = cookieContainer })
			using (var httpClient = new HttpClient(handler))
			{
				var networkUrl = audioFileDescription.NetworkUrl(siteUrl);

				// ResponseHeadersRead lets the body be streamed into the temp file instead of
				// being buffered in memory.
				var httpResponse = await httpClient.GetAsync(audioFileDescription.NetworkUrl(siteUrl), HttpCompletionOption.ResponseHeadersRead);
				if (!httpResponse.IsSuccessStatusCode)
				{
					// Nothing is written, so the file stays missing and will be requested again on
					// the next sync.
					return;
				}
				Stream httpStream = null;
				try
				{
					httpStream = await httpResponse.Content.ReadAsStreamAsync();
					_fileStore.WriteFile(AudioFileDescriptionExtensionMethods.DownloadTempFilePath, stream =>
					{
						httpStream.CopyTo(stream);
						stream.Flush();
					});
				}
				finally
				{
					if (httpStream != null)
					{
						httpStream.Dispose();
					}
				}
			}
			// Overwrites any existing file at the final path.
			_fileStore.TryMove(AudioFileDescriptionExtensionMethods.DownloadTempFilePath, audioFileDescription.LocalFilePath(),true);
		}
    }
}
