/*
 * These tests check how reminders are picked and kept, using the app's own event store on a booted
 * device. The first test stores six events and, in turn with only today's and with every day's
 * events shown, reads the Schedule calls that NotificationScheduler makes to a recording fake
 * registry. The second test works on the store alone. It checks that postponing moves the notify
 * time and clears the acknowledgement, and that an event marked done drops out of the upcoming
 * lists but stays listed as changed until it is marked clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Time;
using ObvaTec.Tests.Common;
using ObvaTec.Tests.Start;
using Xunit;

namespace ObvaTec.Tests.Calendar
{
	/// <summary>The rules reminders rest on, against the app's own store on a booted device.</summary>
	public class ReminderRuleTests
	{
		/// <summary>
		/// Each event ends ten minutes after it starts. By default it notifies 0 minutes before its
		/// start and has Done unset.
		/// </summary>
		static Event At(int id, DateTime start, float notifyBefore = 0, string interval = "MINUTE", int? done = null)
		{
			return new Event { Id = id, Summary = "e" + id, StartTime = start, EndTime = start.AddMinutes(10), NotifyBefore = notifyBefore, NotifyBeforeInterval = interval, Done = done };
		}

		[Fact]
		public void TheNextBatchHasTheNotDoneEventsToComeAtStartLessNotifyBefore_TheBadgeCountsDueOnesOfTodayOrEveryDay()
		{
			// The store and clock are resolved from the container only after Start.
			using (var device = new Device())
			{
				device.Start();
				var store = Mvx.Resolve<IEventRepository>();
				// Now is taken once, so the expected notify times at 49 are computed from the same
				// instant the events were built from.
				var now = DateTime.Now;
				store.InsertEvents(new List<Event>
				{
					At(1, now.AddMinutes(30), 10), At(2, now.AddMinutes(40), done: 1), At(3, now.AddMinutes(50), done: 0),
					At(4, now.AddHours(3), 1, "HOUR"), At(5, now.AddMinutes(-20)), At(6, now.Date.AddDays(1).AddHours(12), 2, "DAY")
				});
				// The scheduler is given device.Settings itself, so changing ShowAllEvents at 43
				// changes what the next call reports.
				var registry = Fake.Of<INotificationRegistry>();
				var scheduler = new NotificationScheduler(registry, device.Settings, Mvx.Resolve<IClock>(), store);

				foreach (var showAll in new[] { false, true })
				{
					device.Settings.ShowAllEvents = showAll;
					// The recorded calls are cleared so that each pass reads only the Schedule
					// calls made by its own batch.
					Fake.Of(registry).Calls.Clear();
					scheduler.SetupNextBatchOfEventNotification();

					// Each Schedule call's argument array: index 4 holds the EventNotification and
					// index 3 the badge count.
					var scheduled = Fake.Of(registry).Calls.Where(c => c.Key == "Schedule").Select(c => c.Value).ToList();
					Assert.Equal(new[] { 1, 4 }, scheduled.Select(a => ((EventNotification)a[4]).EventId));
					// Event 1 starts at now+30 and notifies 10 minutes before, so now+20. Event 4
					// starts at now+3h and notifies 1 HOUR before, so now+2h.
					Assert.Equal(new[] { now.AddMinutes(20), now.AddHours(2) }, scheduled.Select(a => ((EventNotification)a[4]).When));
					// Due and not yet acknowledged: event 5 today, event 6 (notified two days before tomorrow) only when every day shows.
					Assert.Equal(showAll ? new int?[] { 3, 4 } : new int?[] { 2, 3 }, scheduled.Select(a => (int?)a[3]));
				}
			}
		}

		[Fact]
		public void PostponeRingsAgainAfterTheInterval_DoneLeavesTheListsAndWaitsForTheNextSync()
		{
			using (var device = new Device())
			{
				device.Start();
				var store = Mvx.Resolve<IEventRepository>();
				var now = DateTime.Now;
				// Event 1 notifies at now+5-5 = now, so it is already due. Event 2 notifies at
				// now+20-10 = now+10.
				store.InsertEvents(new List<Event> { At(1, now.AddMinutes(5), 5), At(2, now.AddMinutes(20), 10) });

				var due = store.GetEventById(1).Single();
				store.MarkEventNotificationAsAcknowledged(due);
				store.PostponeEvent(due, TimeSpan.FromMinutes(15));
				// The postponement only reaches the store through UpdateEvent, and it is checked
				// by reading the event back.
				store.UpdateEvent(due);
				var postponed = store.GetEventById(1).Single();
				// The upper bound uses a fresh DateTime.Now, so the postponement may be measured
				// from any moment during the test.
				Assert.InRange(postponed.NotifyTime, now.AddMinutes(15), DateTime.Now.AddMinutes(15));
				Assert.False(postponed.AlarmAcknowledged);
				// Event 2 (now+10) now comes before the postponed event 1 (now+15).
				Assert.Equal(new[] { 2, 1 }, store.GetNextBatchOfUpcomingEvent().Select(e => e.Id));

				var done = store.GetEventById(2).Single();
				done.Done = 1;
				// Dirty is what makes the change show up at 81 as waiting for sync.
				done.Dirty = true;
				store.UpdateEvent(done);
				Assert.Equal(new[] { 1 }, store.GetEventsWhichAreNotDoneFromNow(true).Select(e => e.Id));
				Assert.Equal(new[] { 1 }, store.GetNextBatchOfUpcomingEvent().Select(e => e.Id));
				Assert.Equal(new[] { 2 }, store.GetEventsChangedSinceLastSync().Select(e => e.Id));
				// Once the event is marked clean, nothing is left to sync.
				store.MarkEventClean(done);
				Assert.Empty(store.GetEventsChangedSinceLastSync());
			}
		}
	}
}
