/*
 * Registers the Android Bluetooth factories and the enable-request service as MvvmCross singletons
 * when the plugin loads. This lets Mvx resolve them, as
 * DroidBluetoothDeviceFinderFactory.CheckEnabled does for IRequestBluetoothService.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using ObvaTec.BluetoothPlugin.Droid.Health;

namespace ObvaTec.BluetoothPlugin.Droid
{
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<IBluetoothDeviceFinderFactory>(new DroidBluetoothDeviceFinderFactory());
			Mvx.RegisterSingleton<IBluetoothServiceFactory>(new DroidBluetoothServiceFactory());
			Mvx.RegisterSingleton<IBluetoothHealthServiceFactory>(new BluetoothHealthServiceFactory());
			Mvx.RegisterSingleton<IRequestBluetoothService>(new RequestBluetoothServiceDroid());
		}
	}
}
