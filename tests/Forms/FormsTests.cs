using System.Linq;
using Android.App;
using Cirrious.CrossCore;
using ObvaTec.Common.Services.Modules;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Forms
{
	/// <summary>Staff forms for one citizen (J29-J38): signed in as nurse, opened from anna's module menu as the app does.</summary>
	public class FormsTests
	{
		static void SignedInAsNurse(Device device)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => Device.View<Android.Widget.AdapterView>("subdomainsListView")?.Adapter?.Count > 0);
			Device.SignIn("nurse", "nurse123");
			Device.Wait<ModuleMenuActivity>();
		}

		/// <summary>anna's module menu (her id, name and sex as the citizen list hands them on) runs the module's command.</summary>
		static T Open<T>(CareModuleType type) where T : Activity
		{
			var menu = Mvx.IocConstruct<AttentionCitizenListViewModel>();
			menu.Init("101", "Anna Jensen", "female", null);
			menu.CommandOnResume.Execute(null);
			menu.FormSelectedCommand.Execute(menu.Modules.Single(m => m.Type == type));
			return Device.Wait<T>();
		}

		[Fact]
		public void J29_Bmi()
		{
			using (var device = new Device())
			{
				SignedInAsNurse(device);
				Open<EDBMIFormView>(CareModuleType.BMI);
				Device.Tap("btnSave");
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing));
				Assert.Equal("x", Device.Text("dialogMessage"));
			}
		}
	}
}
