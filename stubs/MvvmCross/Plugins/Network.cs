// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.Network): host reachability. Own code written from the callers.
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.Network.Reachability
{
	public interface IMvxReachability
	{
		bool IsHostReachable(string host);
	}
}

namespace Cirrious.MvvmCross.Plugins.Network
{
	/// <summary>Nothing portable to register: the platform part supplies IMvxReachability.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			this.EnsurePlatformAdaptionLoaded();
		}
	}
}
