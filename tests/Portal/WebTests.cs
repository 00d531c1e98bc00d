/*
 * Checks that the menu's web modules open the site's autologin page for the signed-in user, reload
 * on a pull and close on back. Page waits until the browser's title matches, because the page
 * loads after the activity shows.
 */
using Android.App;
using Android.Webkit;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Web;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Portal
{
	public class WebTests
	{
		static WebView Page(string title)
		{
			Device.Settle(() => ActivityHost.Top is WebViewActivity && Device.View<WebView>("browser").Title == title);
			return Device.View<WebView>("browser");
		}

		[Fact]
		public void J16_TheMenusWebPagesOpenTheSitesAutologinPageOfThatModuleForTheSignedInUser_PullReloads_BackCloses()
		{
			using (var device = new Device())
			{
				PortalKit.SignedIn(device, "anna", "anna123");
				PortalKit.OpenModule("Web portal");
				var web = Page("Web portal - Anna Jensen");
				Assert.StartsWith(device.Server.BaseUrl + "site/autologin?SimpleSAMLAuthToken=", web.Url);
				Assert.Contains("module=home", web.Url);

				var pull = Device.View<Android.Support.V4.Widget.SwipeRefreshLayout>("RefreshLayout");
				// During a pull the title is cleared. The same WebView then reloads to the same
				// title, the spinner stops, and history still holds one entry, so a reload adds no
				// page.
				pull.PullToRefresh();
				Assert.Null(web.Title);
				Assert.Same(web, Page("Web portal - Anna Jensen"));
				Assert.False(pull.Refreshing);
				Assert.Single(web.History);
				ActivityHost.Back();
				Device.Wait<ModuleMenuActivity>();

				PortalKit.OpenModule("Results");
				// The Results page carries the signed-in user's id, 101.
				Assert.Contains("contextUserId=101", Page("Results - Anna Jensen").Url);
			}
		}
	}
}
