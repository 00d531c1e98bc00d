/*
 * Drives the Android app end to end through a fake server whose named parties act as the other
 * side of each video call, plus one unit test of the call centre's choice of admin. Each
 * end-to-end test signs in through SignedIn first, which waits until the meeting app reports a
 * connection, so party actions sent afterwards are seen by the app. Flatten, UserList and Users
 * read the online-users list from the view tree. Dialog turns the visible dialog into its message
 * or null, so Settle conditions can wait for a dialog to open or close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.CrossCore;
using ObvaTec.Common;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.VideoMeeting;
using ObvaTec.Droid.VideoMeeting;
using ObvaTec.Services.VideoMeeting;
using ObvaTec.Tests.Common;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Video
{
	/// <summary>Online users, video calls and the call centre; the server plays the other party (video/party).</summary>
	public class VideoTests
	{
		/// <summary>
		/// Each wait matters: the domain list must hold rows before signing in, and the tests rely
		/// on isConnected being true before any party goes online.
		/// </summary>
		static void SignedIn(Device device, string user, string password)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Settle(() => ActivityHost.Top is ObvaTec.Droid.UI.Setting.ChooseDomainActivity && Device.View<AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn(user, password);
			Device.Wait<ModuleMenuActivity>();
			Device.Settle(() => VideoMeetingApp.Instance.isConnected);
		}

		/// <summary>The staff menu's "Video users" row.</summary>
		static void OpenOnlineUsers()
		{
			Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), "Video users"));
			Device.Wait<VideoMeetingListModuleView>();
		}

		/// <summary>
		/// Depth-first, parent before children, so the caller gets the view itself as the first
		/// item and can filter the whole subtree with OfType.
		/// </summary>
		static IEnumerable<View> Flatten(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				for (var i = 0; i < group.ChildCount; i++)
					foreach (var child in Flatten(group.GetChildAt(i)))
						yield return child;
		}

		/// <summary>The list inside the pull-to-refresh view (its first row is the pull header).</summary>
		static ListView UserList()
		{
			// The ListView sits somewhere below the pull-to-refresh view, so the subtree is
			// searched rather than casting that view.
			return Flatten(Device.View<View>("mvx_MvxListView1")).OfType<ListView>().First();
		}

		static string[] Users()
		{
			var list = UserList();
			// Each row is built through the adapter with no recycled view, so rows are read even
			// if they are off screen.
			return Enumerable.Range(0, list.Adapter.Count).Select(i => ((TextView)list.Adapter.GetView(i, null, list).FindViewById(Resource.Id.txtItem)).Text).ToArray();
		}

		static void Pull()
		{
			var view = Device.View<View>("mvx_MvxListView1");
			// A synthetic drag of 150 pixels downward from the top-left corner: down, move, then
			// up at the same point.
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Move, 0, 150, 0));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 150, 0));
			Device.Settle();
		}

		static string Dialog()
		{
			// Null when no dialog is showing, so a condition like Dialog() == null waits for the
			// dialog to close.
			return ActivityHost.Dialogs.Any(d => d.IsShowing) ? Device.Text("dialogMessage") : null;
		}

		[Fact]
		public void J42_StaffSeeWhoElseIsOnline_TheKeyWordFilters_APullReloads()
		{
			using (var device = new Device())
			{
				SignedIn(device, "nurse", "nurse123");
				device.Server.PartyAct("anna", "online");
				device.Server.PartyAct("carer", "online");
				Device.Settle(() => VideoMeetingApp.Instance.OnlineUsers.Count == 2);

				OpenOnlineUsers();
				Assert.Equal(new[] { "Anna Jensen", "Mette Larsen" }, Users());
				Device.Type("editText1", "METTE");
				// "METTE" still matches "Mette Larsen", so the filter ignores case; the empty text
				// afterwards brings both users back.
				Assert.Equal(new[] { "Mette Larsen" }, Users());
				Device.Type("editText1", "nobody");
				Assert.Empty(Users());
				Device.Type("editText1", "");
				Assert.Equal(2, Users().Length);

				device.Server.PartyAct("carer", "offline");
				Device.Settle(() => VideoMeetingApp.Instance.OnlineUsers.Count == 1);
				// The shown list is checked only after the pull, once the app's count already
				// shows the carer offline.
				Pull();
				Device.Settle(() => Users().SequenceEqual(new[] { "Anna Jensen" }));
			}
		}

		[Fact]
		public void J43_ACallIsAnsweredHeldWithASharedFormAndLeftOnBothSides()
		{
			using (var device = new Device())
			{
				var server = device.Server;
				// Reads one key of Anna's state on the server; a Settle condition can call it
				// again to see the state change.
				string Party(string key) => (string)server.PartyState("anna")[key];
				SignedIn(device, "nurse", "nurse123");
				server.PartyAct("anna", "online");
				Device.Settle(() => VideoMeetingApp.Instance.OnlineUsers.Count == 1);
				OpenOnlineUsers();

				// the nurse taps Anna: the app calls, Anna's device rings and she answers
				UserList().PerformItemClick(null, 1, 0);
				Device.Settle(() => Dialog() == "Calling Anna Jensen" && Party("status") == "ringing: call from Peter Hansen");
				server.PartyAct("anna", "answer");
				Device.Wait<VideoView>();
				Device.Settle(() => Party("status") == "in meeting with nurse (offer and answer traded)");

				// the meeting shares a form in the screen's web view, hides it and shows it again
				server.PartyAct("anna", "form");
				Device.Settle(() => Device.View<View>("formSharingContainer").Visibility == ViewStates.Visible);
				// The last WebView in the container's subtree is the one the shared form's address
				// is read from.
				var url = Flatten(Device.View<View>("formSharingContainer")).OfType<WebView>().Last().Url;
				Assert.Contains("/meeting?join=", url); // signed in through site/autologin, which led on to the meeting
				Assert.Contains(Party("room"), url);
				server.PartyAct("anna", "hideform");
				Device.Settle(() => Device.View<View>("formSharingContainer").Visibility == ViewStates.Gone);
				server.PartyAct("anna", "form");
				Device.Settle(() => Device.View<View>("formSharingContainer").Visibility == ViewStates.Visible);

				// Anna leaves: the nurse's video screen closes
				server.PartyAct("anna", "leave");
				Device.Wait<VideoMeetingListModuleView>();

				// Anna calls; the nurse answers, and leaves
				server.PartyAct("anna", "call", "nurse");
				Device.Settle(() => Dialog() == "Call from Anna Jensen");
				Device.Tap("yes_button");
				Device.Wait<VideoView>();
				Device.Settle(() => Party("status") == "in meeting with nurse (offer and answer traded)");
				Device.Tap("btnLeave");
				Device.Wait<VideoMeetingListModuleView>();
				Device.Settle(() => Party("status") == "online (nurse left the meeting)");
			}
		}

		[Fact]
		public void J44_TheCallCentreCallsTheNextAdminOnDuty_OrSaysNobodyIs()
		{
			using (var device = new Device())
			{
				var server = device.Server;
				SignedIn(device, "anna", "anna123");
				// The row index is looked up once and reused for every call-centre pick below.
				var row = Array.IndexOf(Device.Rows("modulemenuList"), "Video call centre");

				Device.Pick("modulemenuList", row);
				Device.Settle(() => Dialog() == "Nobody is on duty at the video call centre right now");
				Device.Tap("yes_button");

				server.PartyAct("nurse", "online");
				server.PartyAct("carer", "online");
				Device.Settle(() => VideoMeetingApp.Instance.OnlineUsers.Count == 2);
				Device.Pick("modulemenuList", row);
				Device.Settle(() => Dialog() == "Calling Peter Hansen" && (string)server.PartyState("nurse")["status"] == "ringing: call from Anna Jensen");
				server.PartyAct("nurse", "hangup");
				// The dialog closes once the nurse hangs up, so the next pick starts a new call.
				Device.Settle(() => Dialog() == null);

				// the next call goes to the next admin on duty
				Device.Pick("modulemenuList", row);
				Device.Settle(() => Dialog() == "Calling Mette Larsen" && (string)server.PartyState("carer")["status"] == "ringing: call from Anna Jensen");
			}
		}

		[Fact]
		public void TheCallCentreTakesTheAdminAfterTheOneCalledLast_AndNamesNobodyWhenNoneIsOnDuty()
		{
			CommonKit.Boot();
			var app = Fake.Of<IVideoMeetingApp>();
			Fake.Of(app).Returns["get_OnlineUsers"] = new List<OnlineUser>
			{
				new OnlineUser { Username = "nurse", UserId = 201, FullName = "Peter Hansen", IsAdmin = true },
				new OnlineUser { Username = "carer", UserId = 202, FullName = "Mette Larsen", IsAdmin = true },
			};
			var service = new CallCenterService(app);
			// Only the callback that fires sets the result, so the string tells which path was
			// taken; it stays null if none fires before NextCallAdminCandidate returns.
			string Next(params string[] onDuty)
			{
				string result = null;
				service.NextCallAdminCandidate(onDuty.ToList(), c => result = c.UserId + " " + c.Username + " " + c.FullName,
					noDuty => result = "no duty: " + noDuty, error => result = "error: " + error);
				return result;
			}

			// Rotation with both on duty: nurse, then carer, then nurse again, each time the admin
			// after the one called last.
			Assert.Equal("201 nurse Peter Hansen", Next("nurse", "carer"));
			Assert.Equal("202 carer Mette Larsen", Next("nurse", "carer"));
			Assert.Equal("201 nurse Peter Hansen", Next("nurse", "carer"));
			// the last called is off duty: the first on duty
			Assert.Equal("202 carer Mette Larsen", Next("carer"));
			// one the signalling doesn't know yet is called by username
			Assert.Equal("0 doctor doctor", Next("carer", "doctor"));
			Assert.Equal("no duty: NobodyOnDuty", Next());
			// Blank and empty names count as nobody on duty.
			Assert.Equal("no duty: NobodyOnDuty", Next(" ", ""));
			CommonKit.ForgetTexts();
		}
	}
}
