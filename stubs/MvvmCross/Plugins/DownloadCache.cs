// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.DownloadCache): the plugin loader the app bootstraps. Own code written from the callers.
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.DownloadCache
{
	/// <summary>Nothing portable to register: any image download cache is the platform part's.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
