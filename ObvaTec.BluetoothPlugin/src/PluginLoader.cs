/*
 * Registers the plugin's device finders, initializers and parsers with the MvvmCross container,
 * then asks the plugin manager to load this plugin's platform adaptation.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;

namespace ObvaTec.BluetoothPlugin
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            // Each finder is created once, on first resolve, so its IBluetoothDeviceFinderFactory
            // only has to be registered by then. Initializers and parsers use RegisterType, which
            // gives a new instance per resolve, so each Zephyr parser's message buffer belongs to
            // one device.
            Mvx.LazyConstructAndRegisterSingleton<IDeviceFinder<IMyGlucoHealthDevice>, MyGlucoHealthDeviceFinder>();
            Mvx.RegisterType<IMyGlucoHealthInitializer, MyGlucoHealthInitializer>();
            Mvx.RegisterType<IDeviceResponseParser<MyGlucoHealthRecord>, MyGlucoHealthResponseParser>();

            Mvx.LazyConstructAndRegisterSingleton<IDeviceFinder<INoninDevice>, NoninDeviceFinder>();
            Mvx.RegisterType<INoninInitializer, NoninInitializer>();
            Mvx.RegisterType<IDeviceResponseParser<NoninRecord>, NoninResponseParser>();

            Mvx.LazyConstructAndRegisterSingleton<IDeviceFinder<IZephyrDevice>, ZephyrDeviceFinder>();
            Mvx.RegisterType<IZephyrInitializer, ZephyrInitializer>();
            Mvx.RegisterType<IZephyrResponseParser, ZephyrResponseParser>();

            var pluginManager = Mvx.Resolve<IMvxPluginManager>();
            pluginManager.EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
