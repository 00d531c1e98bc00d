/*
 * Checks the settings screens after sign-in, both what they show and what reaches the stored
 * settings and the alarm list that ActivityHost keeps. AlarmOf finds an alarm by the reminder_type
 * extra on its intent. As the tests use them, type 1 is the event alarm, which carries
 * include_sound, and type 2 is the sync, which carries scheduled_for_ticks. PickSound answers the
 * app's ringtone picker the way the system would.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Widget.Wheel;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Setting;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Portal
{
	public class SettingsTests
	{
		/// <summary>
		/// Returns the first alarm with that reminder_type, or null if there is none. An intent
		/// without the extra reads as 0.
		/// </summary>
		static ActivityHost.Alarm AlarmOf(int reminderType)
		{
			return ActivityHost.Alarms.FirstOrDefault(a => a.Operation.Intent.GetIntExtra("reminder_type", 0) == reminderType);
		}

		static void OpenSettings()
		{
			Device.Tap("imageViewSettings");
			Device.Wait<SettingActivity>();
		}

		/// <summary>The ringtone picker the app opened answers with the sound of that name.</summary>
		static void PickSound(string name)
		{
			// Takes the latest picker intent, so when button1 and button2 open pickers in turn,
			// each answer goes to the picker that was just opened.
			var picker = ActivityHost.ExternalIntents.Last(x => x.Intent.Action == Android.Media.RingtoneManager.ActionRingtonePicker);
			var data = new Android.Content.Intent().PutExtra(Android.Media.RingtoneManager.ExtraRingtonePickedUri, Android.Net.Uri.Parse("content://media/internal/audio/media/" + name));
			// Delivers the picked URI to the activity that opened the picker, with the request
			// code that activity used, as a real picker's answer comes back.
			ActivityHost.DeliverResult((Activity)picker.From, picker.RequestCode, Result.Ok, data);
			Device.Settle();
		}

		[Fact]
		public void J12_AlarmsOffPersistsAndReschedulesTheEventAlarmSilent_TheIntervalWheelReschedulesTheSync_DevicesListed()
		{
			// Points the adapter's device folder at a new temp folder holding one empty file named
			// as a device, so the paired list below has exactly one row.
			var previous = Android.Bluetooth.BluetoothAdapter.DeviceFolder;
			var folder = System.IO.Directory.CreateTempSubdirectory("bt-").FullName;
			System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Nonin 9560"), "");
			Android.Bluetooth.BluetoothAdapter.DeviceFolder = folder;
			// The using's body is the whole try/finally, so the old folder is put back and the
			// temp one deleted before the device is disposed.
			using (var device = new Device())
			try
			{
				// Marks the events not done before sign-in, so the first sync schedules their
				// alarms.
				PortalKit.EventsNotDone(device);
				PortalKit.SignedIn(device, "anna", "anna123");
				Device.Settle(() => AlarmOf(1) != null && AlarmOf(2) != null);
				// While alarms are on, the event alarm asks for sound.
				Assert.True(AlarmOf(1).Operation.Intent.GetBooleanExtra("include_sound", false));
				OpenSettings();
				Assert.Equal("Anna Jensen", Device.Text("txt_user"));
				Assert.Equal(device.Server.State.SiteName, Device.Text("textView1"));
				Assert.Equal("1.0.0", Device.Text("txt_version"));
				Assert.Equal("Nonin 9560", Device.Rows("pairedDevicesListView").Single());

				Device.Tap("layoutCalendar");
				Device.Wait<SettingDetailActivity>();
				// Unchecking turns alarms off. The setting is stored and the event alarm
				// rescheduled without sound, both already done when Tap's settle returns.
				Device.Tap("theCheckBox");
				Assert.False(device.Settings.AlarmEnabled);
				Assert.False(AlarmOf(1).Operation.Intent.GetBooleanExtra("include_sound", true));
				// each sound picked goes to the setting whose button opened the picker
				Device.Tap("button1");
				PickSound("Bell");
				Device.Tap("button2");
				PickSound("Chime");
				Assert.Equal("content://media/internal/audio/media/Bell", device.Settings.CalendarSound);
				Assert.Equal("content://media/internal/audio/media/Chime", device.Settings.MessageReceivedSound);
				ActivityHost.Back();
				Device.Wait<SettingActivity>();

				// Remembers when the sync was due. The 20 ms sleep lets a rescheduled time come
				// out strictly later.
				var sync = AlarmOf(2).Operation.Intent.GetLongExtra("scheduled_for_ticks", 0);
				System.Threading.Thread.Sleep(20);
				Device.Tap("layout_wheel");
				// Left wheel item 2 and right wheel item 30 mean 2 h 30 min, that is 150 minutes,
				// shown as 02:30:00.
				Device.View<WheelView>("lWheel").SetCurrentItem(2);
				Device.View<WheelView>("rWheel").SetCurrentItem(30);
				// Confirms the wheel dialog by its positive button (Button1) on the latest dialog
				// still showing.
				ActivityHost.Dialogs.Last(d => d.IsShowing).FindViewById<Button>(Android.Resource.Id.Button1).PerformClick();
				Device.Settle();
				Assert.Equal(TimeSpan.FromMinutes(150), device.Settings.UpdateInterval);
				Assert.Equal("02:30:00", Device.Text("layout_wheel"));
				Assert.True(AlarmOf(2).Operation.Intent.GetLongExtra("scheduled_for_ticks", 0) > sync);
				// Rescheduling replaces the sync alarm, leaving exactly one alarm of type 2.
				Assert.Single(ActivityHost.Alarms, a => a.Operation.Intent.GetIntExtra("reminder_type", 0) == 2);
			}
			finally
			{
				Android.Bluetooth.BluetoothAdapter.DeviceFolder = previous;
				System.IO.Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void J13_SignOutKeepsSiteAndLanguageAndAsksForTheSignIn_CancelKeepsAll_TheFullResetGoesBackToTheLanguage()
		{
			using (var device = new Device())
			{
				PortalKit.EventsNotDone(device);
				PortalKit.SignedIn(device, "anna", "anna123");
				Device.Settle(() => AlarmOf(1) != null);
				// Kept to check, after sign-out, that the server has dropped this push token. The
				// check is skipped if no token was registered.
				var token = device.Settings.RegistrationId;
				OpenSettings();
				Device.Tap("btnReset");
				Assert.Equal("Sign out and forget this user?", Device.Text("dialogMessage"));
				// No closes the dialog and keeps the user signed in.
				Device.Tap("no_button");
				Assert.Equal("anna", device.Settings.UserName);

				Device.Tap("btnReset");
				Device.Tap("yes_button");
				Device.Wait<ChooseDomainActivity>();
				// Sign-out empties the user name and cookie but keeps the site URL and the
				// language, and it cancels the event alarm.
				Assert.Equal("", device.Settings.UserName);
				Assert.Equal("", device.Settings.CookieHeader);
				Assert.Equal(device.Server.BaseUrl, device.Settings.DomainUrl);
				Assert.Equal("en", device.Settings.Language);
				Assert.Null(AlarmOf(1));
				if (!string.IsNullOrEmpty(token))
					Device.Settle(() => !device.Server.State.PushTokens.ContainsKey(token));

				// The kept site's sign-in asks again.
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing && d is ObvaTec.Droid.Controls.ApolloWebLoginDialog));
				// Signs in again on the kept site through the dialog that reopened by itself.
				Device.Type("usernameEditText", "anna");
				Device.Type("passwordEditText", "anna123");
				Device.Tap("yes_button");
				Device.Wait<ModuleMenuActivity>();
				OpenSettings();
				// Leave is the full reset: it goes back to the language screen with both the
				// language and site flags cleared.
				Device.Tap("btnLeave");
				Device.Tap("yes_button");
				Device.Wait<PickLanguageActivity>();
				Assert.False(device.Settings.LanguageSet);
				Assert.False(device.Settings.DomainSet);
			}
		}

		[Fact]
		public void J14_TheProblemReportReachesTheTracker_AnEmptyCommentIsRefused()
		{
			using (var device = new Device())
			{
				PortalKit.SignedIn(device, "anna", "anna123");
				OpenSettings();
				// Confirming with an empty comment shows the refusal and uploads no Issue.
				Device.Tap("sendButton");
				Device.Tap("yes_button");
				Assert.Equal("Please write a comment first.", Device.Text("dialogMessage"));
				Device.Tap("yes_button");
				Assert.Empty(device.Server.State.UploadsOf("Issue"));

				Device.Tap("sendButton");
				Device.Type("detail", "The alarm did not ring");
				Device.Tap("yes_button");
				// Waits until a dialog shows the sent message, since the upload runs in the
				// background.
				Device.Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing) && Device.Text("dialogMessage") == "The report was sent. Thank you.");
				// Exactly one Issue is uploaded. Its title is built from the signed-in user name,
				// and the typed comment is in its description.
				var issue = device.Server.State.UploadsOf("Issue").Single();
				Assert.Equal("Report log from anna", (string)issue.Data["title"]);
				Assert.Contains("The alarm did not ring", (string)issue.Data["description"]);
			}
		}
	}
}
