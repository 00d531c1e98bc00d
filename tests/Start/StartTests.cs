/*
 * Takes a fresh device from launch through language, site and sign-in to the module menu, against
 * the CareServer that each Device starts. PickLanguage and SignedIn chain the steps in the order
 * the screens require. A language row and the start button come first, then a wait for the
 * server's site list to fill, and then the sign-in dialog. The tests check stored settings as well
 * as the screens' text.
 */
using System.Linq;
using Android.App;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Setting;
using Xunit;

namespace ObvaTec.Tests.Start
{
	/// <summary>From the launcher to the module menu on the Android stand-in, against the server replacement.</summary>
	public class StartTests
	{
		static void PickLanguage(int row)
		{
			Device.Pick("languageSpinner", row);
			Device.Tap("btn_AppStart");
			Device.Wait<ChooseDomainActivity>();
			// The site list fills from the server after the activity shows, so the test waits for
			// a non-empty adapter.
			Device.Settle(() => Device.View<Android.Widget.AdapterView>("subdomainsListView").Adapter.Count > 0);
		}

		static void SignedIn(Device device, string user, string password)
		{
			device.Start();
			PickLanguage(0);
			Device.SignIn(user, password);
			Device.Wait<ModuleMenuActivity>();
		}

		[Fact]
		public void J1_FirstRunAsksForTheLanguageAndTheNextScreensComeInIt()
		{
			using (var device = new Device())
			{
				// The first run opens the language screen. Its title is asserted before any
				// language is chosen.
				Assert.IsType<PickLanguageActivity>(device.Start());
				Assert.Equal(new[] { "English", "Dansk" }, Device.Rows("languageSpinner"));
				Assert.Equal("Vælg dit sprog", Device.Text("textViewTitle"));

				// Row 0 stores en and marks the language as set.
				PickLanguage(0);
				Assert.Equal("en", device.Settings.Language);
				Assert.True(device.Settings.LanguageSet);
				Assert.Equal("Choose your care site", Device.Text("textViewTitle"));

				// Back on the site screen clears the choices and starts over at the language.
				ActivityHost.Back();
				// Back from the site screen clears the language flag.
				Device.Wait<PickLanguageActivity>();
				Assert.False(device.Settings.LanguageSet);
				// Row 1 stores da, and the site screen's title follows it.
				PickLanguage(1);
				Assert.Equal("da", device.Settings.Language);
				Assert.Equal("Vælg dit plejested", Device.Text("textViewTitle"));

				// The licence opens from the language screen, in the app's language.
				ActivityHost.Back();
				Device.Wait<PickLanguageActivity>();
				// The licence opens in a web view whose title is in the chosen language, da.
				Device.Tap("textViewLicenseAgreement");
				Device.Wait<ObvaTec.Droid.UI.Web.WebViewActivity>();
				Assert.Equal("Licensaftale", Device.View<Android.Webkit.WebView>("browser").Title);
			}
		}

		[Fact]
		public void J2_SignInOnTheListedSiteStoresUserAndSiteAndOpensTheMenu_AWrongPasswordShowsTheError()
		{
			using (var device = new Device())
			{
				device.Start();
				PickLanguage(0);
				Assert.Equal(device.Server.State.SiteName, Device.Rows("subdomainsListView")[0]);

				Device.SignIn("anna", "wrong");
				// Waits until the dialog message no longer starts with http, and then reads the
				// error.
				Device.Settle(() => !Device.Text("dialogMessage").StartsWith("http"));
				Assert.Equal("Wrong user name or password", Device.Text("dialogMessage"));
				Device.Tap("no_button");
				// A failed sign-in stores no site and leaves DomainSet false.
				Assert.Equal("", device.Settings.DomainUrl);
				Assert.False(device.Settings.DomainSet);

				Device.SignIn("anna", "anna123");
				Device.Wait<ModuleMenuActivity>();
				Assert.Equal("anna", device.Settings.UserName);
				Assert.Equal(101, device.Settings.UserId);
				Assert.Equal(device.Server.BaseUrl, device.Settings.DomainUrl);
				// The cookie header keeps the sign-in token for later requests.
				Assert.Contains("SimpleSAMLAuthToken=", device.Settings.CookieHeader);
				Assert.True(device.Settings.DomainSet);
			}
		}

		[Fact]
		public void SecondStartGoesStraightToTheModuleMenu()
		{
			using (var device = new Device())
			{
				SignedIn(device, "anna", "anna123");
				// Start runs a new process on the same data folder, so the stored sign-in goes
				// straight to the menu.
				Assert.IsType<ModuleMenuActivity>(device.Start());
			}
		}

		[Fact]
		public void J3_TheMenuListsTheUsersModulesInTheOrderForCitizenAndStaff()
		{
			using (var device = new Device())
			{
				SignedIn(device, "anna", "anna123");
				// the site's wizard ("Daily check") joins the list when the first sync brings it
				Device.Settle(() => Device.Rows("modulemenuList").Contains("Daily check"));
				// the first sync also sends the device's stats for the user
				Device.Settle(() => device.Server.State.UploadsOf("MobileAppVersion").Any());
				// Exactly one MobileAppVersion upload, carrying the user's id 101.
				Assert.Equal(101, (int)device.Server.State.UploadsOf("MobileAppVersion").Single().Data["userid"]);
				Assert.Equal(new[]
				{
					"Web portal", "My activities", "Calendar", "Results", "Messages", "Audio",
					"Blood pressure", "Blood sugar", "COPD measurement", "Daily check", "Decision trees", "Pregnancy check",
					"Pulse and oxygen", "Spirometry", "Weight", "Video call centre", "Help"
				}, Device.Rows("modulemenuList"));

				// Index 4 in the list above is Messages (0 Web portal, 1 My activities, 2
				// Calendar, 3 Results).
				Device.Pick("modulemenuList", 4);
				Device.Wait<MessageListActivity>();
				Assert.Equal(new[] { "Peter Hansen" }, Device.Rows("messageView"));
			}
			// A second device checks the staff user's shorter menu.
			using (var device = new Device())
			{
				SignedIn(device, "nurse", "nurse123");
				Assert.Equal(new[]
				{
					"Web portal", "My activities", "Calendar", "Messages", "Decision trees", "Citizens", "Video users", "Help"
				}, Device.Rows("modulemenuList"));
			}
		}

		[Fact]
		public void J15_ANewerBuildOnTheSiteShowsTheUpdatePromptInsteadOfTheMenu_InstallDownloadsItAndStartsTheInstaller()
		{
			using (var device = new Device())
			{
				// A site build one above the app's version code triggers the update prompt.
				device.Server.State.AppBuild = ActivityHost.VersionCode + 1;
				device.Start();
				PickLanguage(0);
				Device.SignIn("anna", "anna123");
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing && d is ObvaTec.Droid.Controls.ApolloConfirmDialog));
				Assert.Equal("A new version of the app is ready. Install it now.", Device.Text("dialogMessage"));
				// The prompt shows on the site screen, and the site is not stored.
				Assert.IsType<ChooseDomainActivity>(ActivityHost.Top);
				Assert.False(device.Settings.DomainSet);

				Device.Tap("yes_button");
				Device.Settle(() => ActivityHost.ExternalIntents.Any());
				// Yes downloads the package and sends exactly one install intent.
				var installer = ActivityHost.ExternalIntents.Single().Intent;
				Assert.Equal("application/vnd.android.package-archive", installer.Type);
				// The downloaded file is 256 × 1024 = 262144 bytes.
				Assert.Equal(256 * 1024, new System.IO.FileInfo(installer.Data.Path).Length);
				Assert.Equal("Installing the new version", Device.Text("title"));
			}
		}
	}
}
