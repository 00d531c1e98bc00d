/*
 * Bootstrap action that has MvvmCross load the DownloadCache plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.DownloadCache;

namespace ObvaTec.Droid.Bootstrap
{
    public class DownloadCachePluginBootstrap : MvxPluginBootstrapAction<PluginLoader> {}
}
