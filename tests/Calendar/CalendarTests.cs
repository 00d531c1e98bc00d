/*
 * Runs the app's calendar on the emulated device against the care-site server that Device starts.
 * Each test signs anna in, then works through screens, lists, alarms, the widget or the offline
 * queue as a user would. It checks both what is shown and what the server's State received. The
 * list helpers read the rows from the adapter of the top screen or of the open dialog, and the
 * server helpers lock State because the server's own threads use it too.
 */
using System;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using CareSite;
using Cirrious.CrossCore;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Droid;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Setting;
using ObvaTec.Tests.Common;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Calendar
{
	/// <summary>Calendar, reminders, alarms, widget and background upload, as anna does them on the device.</summary>
	public class CalendarTests
	{
		/// <summary>
		/// Language first, then the start screen, the domain list once it has loaded, and the
		/// sign-in; each step waits for the screen the next one needs.
		/// </summary>
		static void SignedIn(Device device)
		{
			device.Start();
			Device.Pick("languageSpinner", 0);
			Device.Tap("btn_AppStart");
			Device.Wait<ChooseDomainActivity>();
			Device.Settle(() => Device.View<AdapterView>("subdomainsListView").Adapter.Count > 0);
			Device.SignIn("anna", "anna123");
			Device.Wait<ModuleMenuActivity>();
		}

		static void OpenCalendar()
		{
			// The calendar is chosen by its position in the module menu, so the test doesn't
			// depend on menu order.
			Device.Pick("modulemenuList", Array.IndexOf(Device.Rows("modulemenuList"), "Calendar"));
			Device.Wait<MainActivity>();
			// The calendar is ready only once its progress bar is no longer shown.
			Device.Settle(() => !Device.View<View>("progressBar").Visible());
		}

		/// <summary>The list inside the pull-to-refresh view (android:id/list) of the top screen, or the top dialog's list, with its
		/// rows as shown (the pull-to-refresh header first).</summary>
		static AdapterView List()
		{
			// A dialog that is showing covers the screen, so its list is the one used.
			var dialog = ActivityHost.Dialogs.LastOrDefault(d => d.IsShowing);
			return (AdapterView)(dialog != null ? dialog.Window.DecorView : ActivityHost.Top.Window.DecorView).FindViewById(Android.Resource.Id.List);
		}

		static string[] Events()
		{
			var list = List();
			// Row 0 is the pull-to-refresh header, so it is skipped: an adapter count of 3 gives
			// the summaries of rows 1 and 2.
			return Enumerable.Range(1, list.Adapter.Count - 1)
				.Select(i => ((TextView)list.Adapter.GetView(i, null, list).FindViewById(Resource.Id.summaryTextView)).Text).ToArray();
		}

		static void PickRow(string text)
		{
			var list = List();
			var rows = Enumerable.Range(0, list.Adapter.Count).Select(i => list.Adapter.GetView(i, null, list)).ToList();
			// Dialog rows are plain TextViews, while event rows hold the text in summaryTextView;
			// a row with neither compares null and is not matched.
			var index = rows.FindIndex(r => r is TextView t ? t.Text == text : ((TextView)r.FindViewById(Resource.Id.summaryTextView))?.Text == text);
			Assert.True(index >= 0, "no row " + text);
			// The click goes through the list with the row's own id, as a tap would.
			list.PerformItemClick(rows[index], index, list.Adapter.GetItemId(index));
			Device.Settle();
		}

		static void Pull()
		{
			var view = Device.View<View>("eventsListView");
			// A 200-pixel downward drag from the top starts a refresh; the test then waits until
			// the progress bar hides.
			foreach (var (action, y) in new[] { (MotionEventActions.Down, 0f), (MotionEventActions.Move, 200f), (MotionEventActions.Up, 200f) })
				view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, 10, y, 0));
			Device.Settle(() => !Device.View<View>("progressBar").Visible());
		}

		static JObject ServerEvent(Device device, int id)
		{
			// Throws unless exactly one event has the id.
			lock (device.Server.State) return device.Server.State.Events.Single(e => (int)e["Id"] == id);
		}

		static void AddServerEvent(Device device, int id, string subject, DateTime start)
		{
			// The event lasts ten minutes and is announced one minute ahead. Its date_modified is
			// set now so that a sync takes it.
			lock (device.Server.State)
				device.Server.State.Events.Add(new JObject
				{
					["Id"] = id, ["userid"] = 101, ["Subject"] = subject, ["StartTime"] = start.ToString("yyyy-MM-dd HH:mm:ss"),
					["EndTime"] = start.AddMinutes(10).ToString("yyyy-MM-dd HH:mm:ss"), ["done"] = null, ["notify_before"] = 1,
					["notify_before_interval"] = "MINUTE", ["date_modified"] = CareServer.Now()
				});
		}

		[Fact]
		public void J4_TheCalendarListsTodaysEventsFromTheSite_APullReloadsAChangedOne()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				OpenCalendar();
				Assert.Equal(new[] { "Take your pills", "Morning walk" }, Events());

				// The new date_modified makes the changed subject newer than the copy on the
				// device.
				lock (device.Server.State)
				{
					ServerEvent(device, 1)["Subject"] = "Evening walk";
					ServerEvent(device, 1)["date_modified"] = CareServer.Now();
				}
				// Waiting alone doesn't reload the list; only the pull below does.
				Device.Settle();
				Assert.Equal(new[] { "Take your pills", "Morning walk" }, Events());
				Pull();
				Assert.Equal(new[] { "Take your pills", "Evening walk" }, Events());
			}
		}

		[Fact]
		public void J5_TheReminderTicksItsToDos_MoreOpensTheEventPage_DoneGoesUp_PostponeMovesTheAlarm()
		{
			using (var device = new Device())
			{
				// Starting 50 s ahead with a one-minute notice, this reminder is already due by
				// the time the walk is done.
				AddServerEvent(device, 4, "Call the nurse", DateTime.Now.AddSeconds(50));
				SignedIn(device);
				OpenCalendar();

				PickRow("Morning walk");
				Device.Wait<ReminderActivity>();
				// The walk is not due yet, so postponing it is not offered.
				Assert.False(Device.View<Button>("postponeButton").Enabled);
				// Ticks the first to-do. Going back and reopening the walk shows whether the tick
				// was kept.
				Device.Pick("llItem", 0);
				ActivityHost.Back();
				PickRow("Morning walk");
				var ticked = Device.View<ListView>("llItem");
				Assert.Contains(Enumerable.Range(0, 2).Select(i => (CheckBox)ticked.Adapter.GetView(i, null, ticked)
					.FindViewById(Resource.Id.theCheckBox)), c => c.Checked && c.Text == "Take the pills");

				// Registered before the tap, so the URL the app builds for the event page can be
				// read back.
				var web = Fake.Of<IWebCareService>();
				Mvx.RegisterSingleton(web);
				Device.Tap("moreButton");
				var url = (string)Fake.Of(web).Call("ShowWebPage")[0];
				Assert.StartsWith(device.Server.BaseUrl + "site/autologin?SimpleSAMLAuthToken=", url);
				Assert.Contains("&PHPSESSID=", url);
				Assert.EndsWith("&targetUrl=" + System.Uri.EscapeDataString(device.Server.BaseUrl + "#/calendar/view/1"), url);

				// Done closes it and shows the next reminder that is due: the nurse's call, which postpone sets anew.
				Device.Tap("YesButton");
				Device.Settle(() => Device.Text("summaryTextView") == "Call the nurse");
				Device.Tap("postponeButton");
				// The postpone choices open in a dialog, and its first row is five minutes.
				Assert.Equal("5 minutes", ((TextView)List().Adapter.GetView(0, null, List())).Text);
				PickRow("15 minutes");
				Device.Wait<MainActivity>();
				var alarm = ActivityHost.Alarms.Single(a => a.Operation.Intent.GetIntExtra("reminder_event_uid", 0) == 4);
				// The alarm lies fifteen minutes ahead, less the time the test has taken since the
				// tap.
				Assert.InRange(alarm.TriggerAt - DateTimeOffset.Now, TimeSpan.FromMinutes(14), TimeSpan.FromMinutes(15));

				// The walk left the list as done; the sync on coming back takes it and the ticked to-do up to the site.
				Assert.DoesNotContain("Morning walk", Events());
				// The done flag reaches the site in the background, so the test waits for it.
				Device.Settle(() => (int?)ServerEvent(device, 1)["done"] == 1);
				lock (device.Server.State)
					Assert.Equal(1, (int?)device.Server.State.TodoListItems.Single(i => (int)i["id"] == 7)["completed"]);
			}
		}

		[Fact]
		public void J6_AnEventsAlarmOpensItsReminder_AMessageAlarmAsksToReadIt_TheDownloadAlarmReloads()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				// Nothing is due right after sign-in, so the alarms below are fired by hand. An
				// alarm without the event extra reads the default 3, so the message alarm passes
				// the same filter as the pills reminder.
				Assert.Equal(0, ActivityHost.FireDueAlarms());

				// The message alarm rings 30 s after the sync, the seed's pills two minutes after the site started.
				foreach (var receiver in new[] { typeof(ObvaTec.Droid.Receivers.MessageReceiver), typeof(ObvaTec.Droid.Receivers.ReminderReceiver) })
					ActivityHost.FireAlarm(ActivityHost.Alarms.Single(a => a.Operation.Intent.Component.ClassName == receiver.FullName
						&& a.TriggerAt < DateTimeOffset.Now.AddMinutes(3) && a.Operation.Intent.GetIntExtra("reminder_event_uid", 3) == 3));
				// The reminder screen opens, and the message prompt shows on top of it.
				Device.Wait<ReminderActivity>();
				Assert.Equal("Take your pills", ActivityHost.Top.FindViewById<TextView>(Resource.Id.summaryTextView).Text);
				var prompt = ActivityHost.Dialogs.Last(d => d.IsShowing);
				Assert.Equal("Good morning Anna, remember your walk today.", ((TextView)prompt.Window.DecorView.FindViewById(Resource.Id.dialogMessage)).Text);

				// Counting before the alarm lets the wait below see a new sync, not an earlier
				// one.
				var syncs = device.Server.State.UploadsOf("CalendarSync").Count;
				ActivityHost.FireAlarm(ActivityHost.Alarms.Single(a => a.Operation.Intent.Component.ClassName == typeof(ObvaTec.Droid.Receivers.DownloadReceiver).FullName));
				Device.Settle(() => device.Server.State.UploadsOf("CalendarSync").Count > syncs);
			}
		}

		[Fact]
		public void J47_TheWidgetShowsTheLastUpdate_ATapOpensTheCalendar()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				var provider = new ComponentName(ActivityHost.Application, typeof(ObvaTec.Droid.Widget.CareWidget));
				// Gives the widget provider one widget id, 5; removing its views lets the wait
				// below see only an update made after this point.
				AppWidgetManager.WidgetIds[provider.ClassName] = new[] { 5 };
				AppWidgetManager.WidgetViews.Remove(5);
				ActivityHost.Application.SendBroadcast(new Intent(AppWidgetManager.ActionAppwidgetUpdate));
				Device.Settle(() => AppWidgetManager.WidgetViews.ContainsKey(5));

				var views = AppWidgetManager.WidgetViews[5];
				// The last update shown must be within the past minute.
				Assert.InRange(DateTime.Parse(views.Texts[Resource.Id.txtLastActivity]), DateTime.Now.AddMinutes(-1), DateTime.Now);
				views.ClickIntents[Resource.Id.txtActionCare].Send();
				Device.Wait<MainActivity>();
				// More than one row means at least one event below the pull-to-refresh header.
				Device.Settle(() => List().Adapter.Count > 1);
				Assert.Contains("Take your pills", Events());
			}
		}

		[Fact]
		public void J48_AReadingSavedOfflineGoesUpOnceWhenTheNetworkIsBack_AndIsMarkedSynced()
		{
			using (var device = new Device())
			{
				SignedIn(device);
				var sync = Mvx.Resolve<ISyncDataService>();
				EnumSuccessNetwork? result = null;
				// With no active connection the app sees no network. The finally block restores
				// Wifi even if PostBT throws.
				ConnectivityManager.ActiveType = null;
				try
				{
					sync.PostBT(new DeviceData { Type = "Weight", Value = 61.5, Unit = "kg", MeasurementDate = DateTime.Now }, (r, m) => result = r);
				}
				finally
				{
					ConnectivityManager.ActiveType = ConnectivityType.Wifi;
				}
				Assert.Equal(EnumSuccessNetwork.Offline, result);
				Assert.Empty(device.Server.State.UploadsOf("DeviceData"));

				OpenCalendar();
				// Opening the calendar is enough for the queued reading to go up.
				Device.Settle(() => device.Server.State.UploadsOf("DeviceData").Any());
				Pull();
				// After the pull there is still exactly one upload, so the reading was not sent
				// twice.
				var upload = Assert.Single(device.Server.State.UploadsOf("DeviceData"));
				Assert.Equal(61.5, (double)upload.Data["value"]);
				var repository = Mvx.Resolve<IEventRepository>();
				// After the upload the repository holds no reading still waiting to sync.
				Assert.Empty(repository.GetDeviceDataNoSync());
			}
		}
	}

	static class ViewExtensions
	{
		/// <summary>
		/// Only Visible counts; both Invisible and Gone give false.
		/// </summary>
		public static bool Visible(this View view) => view.Visibility == ViewStates.Visible;
	}
}
