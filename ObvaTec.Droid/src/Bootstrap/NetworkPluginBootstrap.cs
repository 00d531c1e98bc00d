/*
 * Bootstrap action that loads the Network plugin, naming its Android Plugin class alongside the
 * loader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Network;
using Cirrious.MvvmCross.Plugins.Network.Droid;

namespace ObvaTec.Droid.Bootstrap
{
	public class NetworkPluginBootstrap : MvxLoaderPluginBootstrapAction<PluginLoader, Plugin> { }
}
