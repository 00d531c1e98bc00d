/*
 * Bootstrap action that has MvvmCross load the Bluetooth plugin through its PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using ObvaTec.BluetoothPlugin;

namespace ObvaTec.Droid.Bootstrap
{
    public class BluetoothPluginBootstrap : MvxPluginBootstrapAction<PluginLoader> {}
}
