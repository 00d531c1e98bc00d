/*
 * Bootstrap action that has MvvmCross load the JsonLocalisation plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace ObvaTec.Droid.Bootstrap
{
    public class JsonLocalisationPluginBootstrap : MvxPluginBootstrapAction<PluginLoader> { }
}
