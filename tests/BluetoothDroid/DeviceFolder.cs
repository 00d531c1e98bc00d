using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using Android.Bluetooth;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Plugins;
using ObvaTec.BluetoothPlugin;

namespace ObvaTec.Tests.BluetoothDroid
{
	// A fresh folder of paired devices for the Bluetooth stand-in, and the plugin loaded as the app loads it.
	public abstract class DeviceFolder : IDisposable
	{
		protected static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
		private readonly string _previous = BluetoothAdapter.DeviceFolder;
		protected readonly string Folder = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));

		protected DeviceFolder()
		{
			Directory.CreateDirectory(Folder);
			BluetoothAdapter.DeviceFolder = Folder;
			MvxSimpleIoCContainer.Reset();
			Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());
			PluginLoader.Instance.EnsureLoaded();
		}

		public void Dispose()
		{
			BluetoothAdapter.DeviceFolder = _previous;
			Directory.Delete(Folder, true);
		}

		// The device's bytes; a string part is written as ASCII (the stand-in's "<pause>" and "<write>" markers).
		protected void Pair(string name, params object[] parts)
		{
			File.WriteAllBytes(Path.Combine(Folder, name),
				parts.SelectMany(p => p as byte[] ?? Encoding.ASCII.GetBytes((string)p)).ToArray());
		}

		protected byte[] Written(string name)
		{
			var path = Path.Combine(Folder, "written", name);
			return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
		}

		protected static T Next<T>(BlockingCollection<T> items)
		{
			T item;
			if (!items.TryTake(out item, Timeout))
				throw new TimeoutException("nothing came from the device");
			return item;
		}
	}
}
