/*
 * Bootstrap action that has MvvmCross load the PictureChooser plugin; its base and loader types
 * are written fully qualified.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.PictureChooser;

namespace ObvaTec.Droid.Bootstrap
{
    public class PictureChooserPluginBootstrap : Cirrious.CrossCore.Plugins.MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.PictureChooser.PluginLoader> {}
}
