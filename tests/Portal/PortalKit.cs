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
