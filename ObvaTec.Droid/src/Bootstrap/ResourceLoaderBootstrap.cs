/*
 * Bootstrap action that loads the ResourceLoader plugin, naming its Android Plugin class alongside
 * the loader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.ResourceLoader;
using Cirrious.MvvmCross.Plugins.ResourceLoader.Droid;

namespace ObvaTec.Droid.Bootstrap
{
	public class ResourceLoaderBootstrap : MvxLoaderPluginBootstrapAction<PluginLoader, Plugin> { }
}
