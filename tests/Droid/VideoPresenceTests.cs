/*
 * Runs signalling against a local CareServer. A separate socket client joins the call signalling
 * namespace and subscribes as another user. The app's VideoMeetingApp, configured through real
 * AppSettings as a signed-in admin of that server, then starts signalling. It must report itself
 * connected with that user among OnlineUsers, and starting and stopping must report no error.
 * Before starting, the static signalling hub is stopped and its private static field cleared by
 * reflection, since it lives for the whole process.
 */
using System.Linq;
using System.Reflection;
using Android.App;
using CareSite;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Portable.Services;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.VideoMeeting;
using ObvaTec.Droid;
using ObvaTec.Droid.Service.VideoMeeting;
using ObvaTec.Droid.VideoMeeting;
using ObvaTec.Services.VideoMeeting;
using ObvaTec.Shared.Utils;
using ObvaTec.Tests.Common;
using Xunit;

namespace ObvaTec.Tests.Droid
{
	public class VideoPresenceTests : CommonTest
	{
		// J42: the menu starts signalling; staff then see who else is online at the site.
		[Fact]
		public void SignallingPutsTheUserOnlineAtTheSiteAndListsWhoElseIs()
		{
			CommonKit.Boot();
			ActivityHost.Reset();
			var settings = new AppSettings(new DroidStorage(ActivityHost.Application), new SecurityService());
			Mvx.RegisterSingleton<IAppSettings>(settings);
			Mvx.RegisterSingleton(Fake.Of<IApplicationService>());

			using (var server = CareServer.Start())
			{
				// anna is online on another device
				var anna = new VideoMeetingService().InstanceManager(server.BaseUrl, new ManagerOptions()).Socket("/call_signalling");
				var annaIn = false;
				// The subscribe is sent from the connect handler so it goes out only once the
				// socket is up; the flag lets the test wait for that.
				anna.On(SocketMessages.EVENT_CONNECT, () =>
				{
					anna.Emit("subscribe", JObject.FromObject(new Subscribe { Username = "anna", UserId = "101", Fullname = "Anna Jensen", Consent = 1 }));
					annaIn = true;
				});
				anna.Open();
				Assert.True(ActivityHost.WaitFor(() => annaIn));

				settings.DomainUrl = server.BaseUrl;
				settings.UserName = "nurse";
				settings.UserId = 201;
				settings.IsAdmin = true;
				string error = null;
				var app = VideoMeetingApp.Instance;
				// signed out, and a fresh signalling hub: it is process-wide, as on the device
				app.StopSignalling(e => { });
				typeof(Signalling).GetField("_Signalling", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				app.StartSignalling(e => error = e);

				Assert.True(ActivityHost.WaitFor(() => app.isConnected && app.OnlineUsers.Any(u => u.Username == "anna")));
				app.StopSignalling(e => error = e);
				anna.Close();
				// The start callback and the second stop callback both write to error, so null
				// means neither reported a failure.
				Assert.Null(error);
			}
		}
	}
}
