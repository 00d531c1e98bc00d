// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.ResourceLoader): reading the app's bundled text resources. Own code written from the callers.
using System;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.ResourceLoader
{
	public interface IMvxResourceLoader
	{
		bool ResourceExists(string resourcePath);
		string GetTextResource(string resourcePath);
	}

	/// <summary>Resources as files under a root folder ("Assets" beside the app, where the app's assets are copied).</summary>
	public class MvxFileResourceLoader : IMvxResourceLoader
	{
		public static string DefaultRoot = Path.Combine(AppContext.BaseDirectory, "Assets");

		private readonly string _root;

		public MvxFileResourceLoader(string root)
		{
			_root = root;
		}

		public bool ResourceExists(string resourcePath)
		{
			return System.IO.File.Exists(Path.Combine(_root, resourcePath));
		}

		public string GetTextResource(string resourcePath)
		{
			return System.IO.File.ReadAllText(Path.Combine(_root, resourcePath));
		}
	}

	/// <summary>Registers the file loader; the platform part (the app's assets) replaces it.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxFileResourceLoader(MvxFileResourceLoader.DefaultRoot));
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
