/*
 * Exercises the message inbox against a CareServer whose state the tests change and read directly.
 * It covers loading and pull-to-refresh, opening a message, read receipts, replies, push messages
 * and a receipt queued while offline. OpenInbox starts the app, picks the first language and signs
 * in; for anna it also opens Messages and waits until loading ends. NurseWrites and
 * ServerAcknowledged add to and read the server's message list under a lock on its state. Offline
 * cases switch ConnectivityManager.ActiveType off and restore Wifi in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Gms.Gcm;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Support.V4.Widget;
using CareSite;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Droid;
using ObvaTec.Droid.Services;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Setting;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Messages
{
	/// <summary>The inbox, reading, replying and push messages, from the module menu on the Android stand-in.</summary>
	public class MessagesTests
	{
		/// <summary>
		/// These are the user ids and the id of the message the server starts with, as the
		/// assertions read them back from the server and the local repository.
		/// </summary>
		const int Anna = 101, Nurse = 201, SeededMessage = 11;

		static void OpenInbox(Device device, string user, string password)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Wait<ChooseDomainActivity>();
			Device.Settle(() => Device.View<Android.Widget.AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn(user, password);
			Device.Wait<ModuleMenuActivity>();
			// Only anna goes on to the inbox; other users stop at the module menu.
			if (user == "anna")
			{
				Device.Pick("modulemenuList", Device.Rows("modulemenuList").ToList().IndexOf("Messages"));
				Loaded();
			}
		}

		/// <summary>The inbox is on top and done loading.</summary>
		static void Loaded()
		{
			Device.Wait<MessageListActivity>();
			// The inbox loads asynchronously, so rows are read only once IsLoading is false.
			Device.Settle(() => !((MessageListActivity)ActivityHost.Top).MessageListViewModel.IsLoading);
		}

		/// <summary>A message the nurse writes to anna on the site.</summary>
		static void NurseWrites(CareServer server, string text)
		{
			// The new id is one more than the highest id present. It is computed and added under
			// the same lock, so both steps see the same list.
			lock (server.State)
				server.State.Messages.Add(new JObject
				{
					["id"] = server.State.Messages.Max(m => (int)m["id"]) + 1, ["user_id"] = Anna, ["senttime"] = CareServer.Now(),
					["sender"] = "Peter Hansen", ["sender_id"] = Nurse, ["message"] = text, ["acknowledged"] = 0, ["date_modified"] = CareServer.Now()
				});
		}

		static int ServerAcknowledged(CareServer server, int id)
		{
			lock (server.State) return (int)server.State.Messages.Single(m => (int)m["id"] == id)["acknowledged"];
		}

		[Fact]
		public void J7_APullReloadsFromTheServer_TappingAMessageOpensIt_OnceReadItIsMarkedReadOnTheServer()
		{
			using (var device = new Device())
			{
				OpenInbox(device, "anna", "anna123");
				NurseWrites(device.Server, "Your new pills are ready.");
				// The new message exists only on the server, so the inbox still shows the single
				// row loaded at sign-in until the pull.
				Assert.Single(Device.Rows("messageView"));
				Device.View<SwipeRefreshLayout>("RefreshLayout").PullToRefresh();
				Device.Settle(() => Device.Rows("messageView").Length == 2);
				Assert.Equal(new[] { "Peter Hansen", "Peter Hansen" }, Device.Rows("messageView"));
				Assert.False(Device.View<SwipeRefreshLayout>("RefreshLayout").Refreshing);

				// Newest first: the new message, then the seeded one. Not yet seen: opening it sends no receipt.
				Device.Pick("messageView", 1);
				Device.Wait<MessageDetailActivity>();
				Assert.Equal("Good morning Anna, remember your walk today.", Device.Text("message_detail_read"));
				Assert.Equal(0, ServerAcknowledged(device.Server, SeededMessage));

				ActivityHost.Back();
				Loaded();
				// The second opening of the same message is the one that sets the server's
				// acknowledged flag to 1.
				Device.Pick("messageView", 1);
				Device.Wait<MessageDetailActivity>();
				Device.Settle(() => ServerAcknowledged(device.Server, SeededMessage) == 1);
			}
		}

		[Fact]
		public void J8_TheMessageShowsSenderTimeAndText_AndIsAcknowledgedOnTheDevice()
		{
			using (var device = new Device())
			{
				OpenInbox(device, "anna", "anna123");
				Device.Pick("messageView", 0);
				Device.Wait<MessageDetailActivity>();
				Assert.Equal("Peter Hansen", Device.Text("fromView"));
				// The time is shown as day/month/year followed by 08:00, today's date at that
				// time.
				Assert.Equal(System.DateTime.Today.ToString("dd/MM/yyyy") + " 08:00", Device.Text("dateTextView"));
				Assert.Equal("Good morning Anna, remember your walk today.", Device.Text("message_detail_read"));
				// On the device, the stored message's Acknowledged is 2 after a single viewing,
				// while J7 shows the server still holding 0 at that point.
				Assert.Equal(2, Mvx.Resolve<IEventRepository>().GetMessageById(SeededMessage).Single().Acknowledged);
			}
		}

		[Fact]
		public void J9_AReplyReachesTheSenderOnTheServer_AnEmptyTextIsRefused()
		{
			using (var device = new Device())
			{
				OpenInbox(device, "anna", "anna123");
				Device.Pick("messageView", 0);
				Device.Wait<MessageDetailActivity>();
				Device.Tap("sendButton");
				Device.Wait<MessageResponseActivity>();

				// Sending with the text empty shows the refusal and uploads no Message.
				Device.Tap("sendButton");
				Assert.Equal("The message cannot be blank", Device.Text("dialogMessage"));
				Device.Tap("yes_button");
				Assert.Empty(device.Server.State.UploadsOf("Message"));

				Device.Type("editTextComment", "Thank you, I will walk at ten.");
				Device.Tap("sendButton");
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing));
				Assert.Equal("The message was sent", Device.Text("dialogMessage"));
				Device.Tap("yes_button");
				Device.Wait<MessageDetailActivity>();
				// The reply is stored on the server as a message to the nurse from anna.
				var reply = device.Server.State.Messages.Single(m => (int)m["user_id"] == Nurse);
				Assert.Equal("Thank you, I will walk at ten.", (string)reply["message"]);
				Assert.Equal(Anna, (int)reply["sender_id"]);
			}
		}

		[Fact]
		public void J46_TheTokenIsRegisteredForTheUser_AForegroundPushSyncsAndOpensTheInboxWithTheNewMessage()
		{
			using (var device = new Device())
			{
				OpenInbox(device, "nurse", "nurse123");
				// The push token is registered once under the nurse's id, and the app subscribes
				// to the global topic.
				Device.Settle(() => device.Server.State.PushTokens.Count == 1);
				Assert.Equal(Nurse, device.Server.State.PushTokens.Values.Single());
				Assert.Contains("/topics/global", GcmPubSub.Topics);

				lock (device.Server.State)
					device.Server.State.Messages.Add(new JObject
					{
						["id"] = 12, ["user_id"] = Nurse, ["senttime"] = CareServer.Now(), ["sender"] = "Anna Jensen", ["sender_id"] = Anna,
						["message"] = "I did the walk.", ["acknowledged"] = 0, ["date_modified"] = CareServer.Now()
					});
				// Counting the playing players before the push lets the test see that the push
				// started a sound.
				var players = MediaPlayer.Players.Count(p => p.IsPlaying);
				var data = new Bundle();
				data.PutString("message", "New message");
				GcmListenerService.Deliver(typeof(CareGCMListenerService), "/topics/global", data);
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing));
				Assert.Equal("You have a new message", Device.Text("dialogMessage"));
				Assert.True(MediaPlayer.Players.Count(p => p.IsPlaying) > players);

				// Yes on the push dialog opens the inbox, which has synced the new message from
				// Anna Jensen.
				Device.Tap("yes_button");
				Loaded();
				Assert.Equal(new[] { "Anna Jensen" }, Device.Rows("messageView"));

				// In the background the push posts a notification; its tap opens the inbox.
				for (var i = 0; i < 5 && ActivityHost.Top != null; i++) { ActivityHost.Back(); Device.Settle(); }
				GcmListenerService.Deliver(typeof(CareGCMListenerService), "/topics/global", data);
				Device.Settle(() => ActivityHost.Notifications.ContainsKey(0));
				Assert.Equal("You have a new message", ActivityHost.Notifications[0].ContentTitle);
				ActivityHost.TapNotification(0);
				Loaded();
			}
		}

		[Fact]
		public void AReadReceiptMadeOfflineIsQueuedAndSentOnce()
		{
			using (var device = new Device())
			{
				var requests = new List<string>();
				device.Server.Log = line => { lock (requests) requests.Add(line); };
				OpenInbox(device, "anna", "anna123");
				Device.Pick("messageView", 0);
				Device.Wait<MessageDetailActivity>();
				ActivityHost.Back();
				Loaded();
				try
				{
					// The first viewing above sent nothing. This second one, made with no
					// connection, leaves the receipt queued: the server keeps 0 and the local
					// message is marked PendingToSync.
					ConnectivityManager.ActiveType = null;
					Device.Pick("messageView", 0);
					Device.Wait<MessageDetailActivity>();
					ActivityHost.Back();
					Loaded();
				}
				finally
				{
					ConnectivityManager.ActiveType = ConnectivityType.Wifi;
				}
				Assert.Equal(0, ServerAcknowledged(device.Server, SeededMessage));
				Assert.True(Mvx.Resolve<IEventRepository>().GetMessageById(SeededMessage).Single().PendingToSync);

				Device.View<SwipeRefreshLayout>("RefreshLayout").PullToRefresh();
				Device.Settle(() => ServerAcknowledged(device.Server, SeededMessage) == 1);
				Loaded();
				// A second pull must not resend the receipt, so the server log has to hold exactly
				// one read POST for the message.
				Device.View<SwipeRefreshLayout>("RefreshLayout").PullToRefresh();
				Loaded();
				lock (requests) Assert.Single(requests, r => r.StartsWith("POST /message/index/read?id=" + SeededMessage));
			}
		}
	}
}
