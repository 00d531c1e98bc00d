/*
 * Bootstrap action that has MvvmCross load the Color plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Color;

namespace ObvaTec.Droid.Bootstrap
{
    public class ColorPluginBootstrap : MvxPluginBootstrapAction<PluginLoader> {}
}
