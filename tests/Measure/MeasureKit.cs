using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Bluetooth;
using ObvaTec.Droid;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Measure
{
	/// <summary>A device with anna signed in at the module menu, and a folder of paired Bluetooth devices.</summary>
	public sealed class MeasureDevice : IDisposable
	{
		public readonly Device Phone = new Device();
		readonly string _folder = Path.Combine(Path.GetTempPath(), "bt-measure-" + Guid.NewGuid().ToString("N"));
		readonly string _previous = BluetoothAdapter.DeviceFolder;

		public MeasureDevice()
		{
			Directory.CreateDirectory(_folder);
			BluetoothAdapter.DeviceFolder = _folder;
			Phone.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => Device.View<Android.Widget.AdapterView>("subdomainsListView")?.Adapter?.Count > 0);
			Device.SignIn("anna", "anna123");
			Device.Wait<ModuleMenuActivity>();
		}

		/// <summary>A paired device: its name, and what it sends (byte arrays, or the stand-in's "&lt;pause&gt;"/"&lt;write&gt;" markers).</summary>
		public void Pair(string name, params object[] parts)
		{
			File.WriteAllBytes(Path.Combine(_folder, name), parts.SelectMany(p => p as byte[] ?? Encoding.ASCII.GetBytes((string)p)).ToArray());
		}

		/// <summary>Taps the menu row with that title and waits for the screen it opens.</summary>
		public static T Open<T>(string title) where T : Activity
		{
			Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), title));
			return Device.Wait<T>();
		}

		/// <summary>The message of the dialog showing, closed with its button.</summary>
		public static string Answer(string button = "yes_button")
		{
			Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing));
			var message = Device.Text("dialogMessage");
			Device.Tap(button);
			return message;
		}

		// A spirometer's 65-byte COPD-6 message with FEV1 as three digits at 29 ("345" is 3.45 L).
		public static string Copd6(string digits) => new string(' ', 29) + digits + new string(' ', 33);

		static byte[] W(int value) => new[] { (byte)(value >> 8), (byte)value };

		static byte[] Apdu(int type, params byte[][] parts)
		{
			var body = parts.SelectMany(p => p).ToArray();
			return W(type).Concat(W(body.Length)).Concat(body).ToArray();
		}

		/// <summary>An IEEE 11073 device in its standard configuration (700 blood pressure, 1500 scale): it associates,
		/// sends one confirmed scan report of these observations (handle, value) and releases.</summary>
		public void PairHealthDevice(string name, int configId, params (int handle, byte[] value)[] observations)
		{
			var association = Apdu(0xE200, new byte[] { 0x80, 0, 0, 0, 0, 1, 0, 0x2A, 0x50, 0x79, 0, 0x26, 0x80, 0, 0, 0, 0x80, 0, 0x80, 0, 0, 0, 0, 0, 0, 0,
				0, 0x80, 0, 0, 0, 8, 1, 2, 3, 4, 5, 6, 7, 8 }, W(configId), new byte[8]);
			var all = observations.SelectMany(o => W(o.handle).Concat(W(o.value.Length + 8)).Concat(o.value).Concat(new byte[8])).ToArray();
			var info = W(0xF000).Concat(W(0)).Concat(W(observations.Length)).Concat(W(all.Length)).Concat(all).ToArray();
			var report = W(0).Concat(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }).Concat(W(0x0D1D)).Concat(W(info.Length)).Concat(info).ToArray();
			var data = W(1).Concat(W(0x0101)).Concat(W(report.Length)).Concat(report).ToArray();
			Pair(name, association, "<write>", Apdu(0xE700, W(data.Length), data), "<write>", new byte[] { 0xE4, 0, 0, 2, 0, 0 });
		}

		public Newtonsoft.Json.Linq.JToken[] Uploads(string kind)
		{
			lock (Phone.Server.State) return Phone.Server.State.Uploads.Where(u => u.Kind == kind).Select(u => u.Data).ToArray();
		}

		/// <summary>The readings the server holds, as "type:value".</summary>
		public string[] Readings()
		{
			return Uploads("DeviceData").Select(r => r["type"] + ":" + ((float)r["value"]).ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		}

		public void Dispose()
		{
			BluetoothAdapter.DeviceFolder = _previous;
			Phone.Dispose();
			try { Directory.Delete(_folder, true); } catch (IOException) { }
		}
	}
}
