/*
 * Bootstrap action that has MvvmCross load the Json plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Json;

namespace ObvaTec.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<PluginLoader> { }
}
