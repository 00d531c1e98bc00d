/*
 * Drives the Help, Audio and stopwatch screens end to end, each test on a fresh Device and signing
 * in through PortalKit when it needs a menu module. Assertions cover both what the screens show
 * and, for audio, the files in the app's download folder. The server's list is edited under its
 * state lock before a pull, so the next fetch sees the change.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Media;
using Android.Webkit;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Portal
{
	public class ScreensTests
	{
		[Fact]
		public void J11_HelpFromTheMenuListsItsTopic_TheTopicsDocumentOpensWithItsTitle()
		{
			// Help's place, last in both menus, is in StartTests.J3.
			using (var device = new Device())
			{
				PortalKit.SignedIn(device, "anna", "anna123");
				PortalKit.OpenModule("Help");
				Device.Wait<HelpView>();
				Assert.Equal(new[] { "Test help" }, Device.Rows("mvx_MvxListView1"));
				Device.Pick("mvx_MvxListView1", 0);
				Device.Wait<HelpDetailView>();
				Assert.Equal("Test help", Device.Text("textViewTitle"));
				var page = Device.View<WebView>("help_document_text");
				Assert.Equal("Test help", page.Title);
				Assert.Contains("Tap one to open it", page.Data);

				// the topic opens again with its text
				ActivityHost.Back();
				Device.Wait<HelpView>();
				Device.Pick("mvx_MvxListView1", 0);
				Device.Wait<HelpDetailView>();
				Assert.Contains("Tap one to open it", Device.View<WebView>("help_document_text").Data);
			}
		}

		[Fact]
		public void J10_TheSitesAudioFilesAreDownloadedAndListed_OnePlays_APullRemovesTheOneTheSiteRemoved()
		{
			using (var device = new Device())
			{
				PortalKit.SignedIn(device, "anna", "anna123");
				PortalKit.OpenModule("Audio");
				// The list fills only after the site's files are fetched, so Settle polls for up
				// to 15 seconds for the audio screen with both rows.
				Device.Settle(() => ActivityHost.Top is AudioListActivity && Device.Rows("audioList").Length == 2);
				// Only the names are asserted, not their order, so the rows are sorted first.
				Assert.Equal(new[] { "Relax", "Sleep" }, Device.Rows("audioList").OrderBy(n => n));
				var files = Mvx.Resolve<IMvxFileStore>();
				var folder = AudioFileDescriptionExtensionMethods.DownloadFolder;
				// Counts the .mp3 files in the folder, leaving out tempFile.mp3. If the count is
				// not two, the message lists the folder's contents.
				Assert.True(2 == files.GetFilesIn(folder).Count(f => f.EndsWith(".mp3") && !f.EndsWith("tempFile.mp3")), folder + ": " + string.Join(", ", files.GetFilesIn(folder)));

				Device.Pick("audioList", 0);
				// The player that the pick just started is the newest MediaPlayer.
				var player = MediaPlayer.Players.Last();
				Assert.True(player.IsPlaying);
				// Tapping btnPlay while audio plays pauses it.
				Device.Tap("btnPlay");
				Assert.False(player.IsPlaying);
				Device.Tap("btn_stop");
				// Stop also hides the bottom player bar.
				Assert.Equal(Android.Views.ViewStates.Gone, Device.View<Android.Views.View>("bottomBar").Visibility);

				// Takes the same lock as PortalKit.EventsNotDone, so the server's list is not
				// changed while it is being read.
				lock (device.Server.State) device.Server.State.AnxietyFiles.RemoveAll(f => (string)f["name"] == "Sleep");
				Device.View<Android.Support.V4.Widget.SwipeRefreshLayout>("swipeContainer").PullToRefresh();
				Device.Settle(() => Device.Rows("audioList").Length == 1);
				Assert.Equal(new[] { "Relax" }, Device.Rows("audioList"));
				// The pull removes the downloaded copy as well as the row: no file name left in
				// the folder contains that string.
				Assert.DoesNotContain(files.GetFilesIn(AudioFileDescriptionExtensionMethods.DownloadFolder), f => f.Contains("1a2b3c4d5e6f708192a3b4c5d6e7f809"));
			}
		}

		[Fact]
		public void J45_TheStopwatchCountsStopsHoldsResetsAndCloses()
		{
			using (var device = new Device())
			{
				// Only the app is started, and the timer activity is launched directly by its
				// intent rather than from a menu.
				device.Start();
				ActivityHost.Launch(typeof(TimerActivity), new Android.Content.Intent(ActivityHost.Application, typeof(TimerActivity)));
				Device.Wait<TimerActivity>();
				Device.Tap("btn_AppStart");
				Assert.Equal("Stop", Device.Text("btn_AppStart"));
				// Waiting for 01 proves the clock has ticked at least once.
				Device.Settle(() => Device.Text("txt_SecondValue") == "01");
				Device.Tap("btn_AppStart");
				// The second tap stops the clock. The shown seconds must then stay the same
				// through 1.3 s and a settle, which shows the count is held.
				var held = Device.Text("txt_SecondValue");
				System.Threading.Thread.Sleep(1300);
				Device.Settle();
				Assert.Equal(held, Device.Text("txt_SecondValue"));
				Assert.Equal("Start", Device.Text("btn_AppStart"));
				Device.Tap("btn_AppReset");
				Assert.Equal("00", Device.Text("txt_MinuteValue"));
				Assert.Equal("00", Device.Text("txt_SecondValue"));
				Device.Tap("btn_AppExit");
				// Exit closes the stopwatch, leaving another activity on top.
				Device.Settle(() => !(ActivityHost.Top is TimerActivity));
			}
		}
	}
}
