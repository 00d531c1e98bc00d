// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.File): a file store on real files under a root folder. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.File
{
	public interface IMvxFileStore
	{
		bool Exists(string path);
		string NativePath(string path);
		void EnsureFolderExists(string folderPath);
		IEnumerable<string> GetFilesIn(string folderPath);
		void DeleteFile(string path);
		void DeleteFolder(string folderPath, bool recursive);
		bool TryMove(string from, string to, bool deleteExistingTo);
		bool TryReadBinaryFile(string path, out byte[] contents);
		bool TryReadTextFile(string path, out string contents);
		void WriteFile(string path, Action<Stream> writeMethod);
		void WriteFile(string path, string contents);
		Stream OpenRead(string path);
		Stream OpenWrite(string path);
	}

	/// <summary>
	/// Paths are relative to the root folder (an absolute path is used as it is); GetFilesIn gives full paths.
	/// Writing replaces the file and creates its folder.
	/// </summary>
	public class MvxFileStore : IMvxFileStore
	{
		/// <summary>The root of the store the plugin registers: "files" beside the app, as the app's private storage.</summary>
		public static string DefaultRoot = Path.Combine(AppContext.BaseDirectory, "files");

		private readonly string _root;

		public MvxFileStore(string root)
		{
			_root = root;
		}

		public virtual string NativePath(string path)
		{
			return Path.Combine(_root, path);
		}

		public bool Exists(string path)
		{
			return System.IO.File.Exists(NativePath(path));
		}

		public void EnsureFolderExists(string folderPath)
		{
			Directory.CreateDirectory(NativePath(folderPath));
		}

		public IEnumerable<string> GetFilesIn(string folderPath)
		{
			return Directory.GetFiles(NativePath(folderPath));
		}

		public void DeleteFile(string path)
		{
			System.IO.File.Delete(NativePath(path));
		}

		public void DeleteFolder(string folderPath, bool recursive)
		{
			if (Directory.Exists(NativePath(folderPath)))
				Directory.Delete(NativePath(folderPath), recursive);
		}

		/// <summary>
		/// Only IOException is caught here, so another failure such as UnauthorizedAccessException
		/// reaches the caller. MvvmCross's TryMove catches any exception, logs it and returns
		/// false.
		/// </summary>
		public bool TryMove(string from, string to, bool deleteExistingTo)
		{
			try
			{
				var source = NativePath(from);
				if (!System.IO.File.Exists(source))
					return false;
				System.IO.File.Move(source, NativePath(to), deleteExistingTo);
				return true;
			}
			catch (IOException e)
			{
				Mvx.Warning("Move of {0} to {1} failed: {2}", from, to, e.Message);
				return false;
			}
		}

		public bool TryReadBinaryFile(string path, out byte[] contents)
		{
			contents = Exists(path) ? System.IO.File.ReadAllBytes(NativePath(path)) : null;
			return contents != null;
		}

		public bool TryReadTextFile(string path, out string contents)
		{
			contents = Exists(path) ? System.IO.File.ReadAllText(NativePath(path)) : null;
			return contents != null;
		}

		public void WriteFile(string path, Action<Stream> writeMethod)
		{
			using (var stream = OpenWrite(path))
				writeMethod(stream);
		}

		public void WriteFile(string path, string contents)
		{
			WriteFile(path, stream =>
			{
				using (var writer = new StreamWriter(stream))
					writer.Write(contents);
			});
		}

		public Stream OpenRead(string path)
		{
			return System.IO.File.OpenRead(NativePath(path));
		}

		public Stream OpenWrite(string path)
		{
			var full = NativePath(path);
			var folder = Path.GetDirectoryName(full);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			return new FileStream(full, FileMode.Create, FileAccess.Write);
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(MvxFileStore.DefaultRoot));
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
