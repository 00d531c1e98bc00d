using System;
using Android.App;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Setting;
using ObvaTec.Tests.Start;

namespace ObvaTec.Tests.Portal
{
	/// <summary>The steps the portal tests share: signed in at the menu, a menu row by its title.</summary>
	static class PortalKit
	{
		/// <summary>The site's events as not done (done null, as the app's model reads "not done"), so their alarms are set.</summary>
		public static void EventsNotDone(Device device)
		{
			lock (device.Server.State)
				foreach (var e in device.Server.State.Events)
					e["done"] = null;
		}

		public static void SignedIn(Device device, string user, string password)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => ActivityHost.Top is ChooseDomainActivity && Device.View<Android.Widget.AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn(user, password);
			Device.Wait<ModuleMenuActivity>();
		}

		public static void OpenModule(string title)
		{
			var index = Array.IndexOf(Device.Rows("modulemenuList"), title);
			if (index < 0) throw new InvalidOperationException("no menu row " + title + " in " + string.Join(", ", Device.Rows("modulemenuList")));
			Device.Pick("modulemenuList", index);
		}
	}
}
