// Stand-in for Android.Bluetooth (BluetoothAdapter, BluetoothDevice): the paired devices are the files in the folder that
// BluetoothAdapter.DeviceFolder names (environment variable ANDROID_BLUETOOTH_DEVICES); a file's name is the device's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Bluetooth
{
	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

		// Unset: the phone has no Bluetooth (DefaultAdapter is null). Set to a folder that is missing: Bluetooth is off.
		public static string DeviceFolder { get; set; } = System.Environment.GetEnvironmentVariable("ANDROID_BLUETOOTH_DEVICES");

		// How long a connection takes to come up, as a radio link does.
		public static TimeSpan ConnectTime { get; set; } = TimeSpan.FromMilliseconds(50);

		public static BluetoothAdapter DefaultAdapter => string.IsNullOrEmpty(DeviceFolder) ? null : new BluetoothAdapter();

		public bool IsEnabled => Directory.Exists(DeviceFolder);

		public ICollection<BluetoothDevice> BondedDevices => IsEnabled
			? Directory.GetFiles(DeviceFolder).Where(f => !Path.GetFileName(f).StartsWith(".")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new BluetoothDevice(f)).ToList()
			: new List<BluetoothDevice>();

		public bool CancelDiscovery() => true;

		public bool StartDiscovery() => IsEnabled;

		// The health profile's proxy is handed over at once (Android hands it over a little later).
		public bool GetProfileProxy(Context context, IBluetoothProfileServiceListener listener, ProfileType profile)
		{
			if (profile != ProfileType.Health || !IsEnabled)
				return false;
			listener.OnServiceConnected(profile, new BluetoothHealth());
			return true;
		}

		public void CloseProfileProxy(ProfileType profile, IBluetoothProfile proxy) => (proxy as BluetoothHealth)?.Close();
	}

	public sealed class BluetoothDevice : Java.Lang.Object
	{
		internal BluetoothDevice(string file) { FilePath = file; }

		internal string FilePath { get; }

		// What the app writes to the device is kept in the folder's "written" subfolder, in a file of the device's name.
		public static string WrittenPath(string deviceName) => Path.Combine(BluetoothAdapter.DeviceFolder, "written", deviceName);

		public string Name => Path.GetFileName(FilePath);

		public string Address => string.Join(":", MD5.HashData(Encoding.UTF8.GetBytes(Name)).Take(6).Select(b => b.ToString("X2")));

		public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);

		public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);

		public override bool Equals(object obj) => obj is BluetoothDevice d && d.Address == Address;

		public override int GetHashCode() => Address.GetHashCode();

		public override string ToString() => Address;
	}
}
