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

		public Newtonsoft.Json.Linq.JToken[] Uploads(string kind)
		{
			lock (Phone.Server.State) return Phone.Server.State.Uploads.Where(u => u.Kind == kind).Select(u => u.Data).ToArray();
		}

		public void Dispose()
		{
			BluetoothAdapter.DeviceFolder = _previous;
			Phone.Dispose();
			try { Directory.Delete(_folder, true); } catch (IOException) { }
		}
	}
}
