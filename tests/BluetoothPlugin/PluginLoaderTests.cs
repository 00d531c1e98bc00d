/*
 * Loads the plugin into a freshly reset MvvmCross container and checks the type of each finder,
 * initializer and parser it registered. It also checks which of them are shared and which are made
 * new for each resolve.
 */
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Plugins;
using ObvaTec.BluetoothPlugin;
using ObvaTec.BluetoothPlugin.Devices;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using Xunit;

namespace ObvaTec.Tests.BluetoothPlugin
{
	public class PluginLoaderTests
	{
		/// <summary>
		/// One object serves as both factory and finder; it returns itself, and every read of
		/// Devices gives a new, empty list.
		/// </summary>
		private class NoDevicesFinderFactory : IBluetoothDeviceFinderFactory, IBluetoothDeviceFinder
		{
			public bool CheckEnabled() { return true; }
			public IBluetoothDeviceFinder CreateFinder() { return this; }
			public List<IBluetoothDevice> Devices { get { return new List<IBluetoothDevice>(); } }
		}

		[Fact]
		public void EnsureLoadedRegistersFindersInitializersAndParsers()
		{
			// The reset drops registrations that other tests left behind, and the plugin manager
			// is registered again because EnsureLoaded needs one.
			MvxSimpleIoCContainer.Reset();
			Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());

			PluginLoader.Instance.EnsureLoaded();
			// the platform part registered its own finder factory; the finders are made later, with this one
			Mvx.RegisterSingleton<IBluetoothDeviceFinderFactory>(new NoDevicesFinderFactory());

			// This resolve happens after the factory was replaced, so a finder made here would get
			// the empty one.
			Assert.IsType<NoninDeviceFinder>(Mvx.Resolve<IDeviceFinder<INoninDevice>>());
			// Two resolves give the same instance, so the finder is registered as a singleton.
			Assert.Same(Mvx.Resolve<IDeviceFinder<INoninDevice>>(), Mvx.Resolve<IDeviceFinder<INoninDevice>>());
			Assert.IsType<ZephyrDeviceFinder>(Mvx.Resolve<IDeviceFinder<IZephyrDevice>>());
			Assert.IsType<MyGlucoHealthDeviceFinder>(Mvx.Resolve<IDeviceFinder<IMyGlucoHealthDevice>>());
			Assert.IsType<NoninInitializer>(Mvx.Resolve<INoninInitializer>());
			Assert.IsType<ZephyrInitializer>(Mvx.Resolve<IZephyrInitializer>());
			Assert.IsType<MyGlucoHealthInitializer>(Mvx.Resolve<IMyGlucoHealthInitializer>());
			Assert.IsType<NoninResponseParser>(Mvx.Resolve<IDeviceResponseParser<NoninRecord>>());
			Assert.IsType<MyGlucoHealthResponseParser>(Mvx.Resolve<IDeviceResponseParser<MyGlucoHealthRecord>>());
			// parsers keep a buffer of their own, so each device gets a new one
			Assert.NotSame(Mvx.Resolve<IZephyrResponseParser>(), Mvx.Resolve<IZephyrResponseParser>());
			// No devices are listed, so Find gives null rather than throwing.
			Assert.Null(Mvx.Resolve<IDeviceFinder<INoninDevice>>().Find());
		}
	}
}
