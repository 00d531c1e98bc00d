/*
 * Exercises the Android alarm path for local notifications. DroidNotificationRegistry schedules an
 * alarm on the ActivityHost test host, and firing that alarm must end in one of two places. With
 * an activity resumed, it reaches the lifetime monitor's NotificationArrived event. With the app
 * paused, it becomes a status bar notification keyed by event id. The constructor resets the IoC
 * container, texts and host, then registers the Android globals, a text source and the monitor as
 * INotificationRouter. xUnit builds a new instance per test, so each test starts from that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.IoC;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Droid;
using ObvaTec.Tests.Common;
using ObvaTec.Droid.Utils;
using Xunit;

namespace ObvaTec.Tests.Droid
{
	public class AlarmReceiverTests : CommonTest
	{
		/// <summary>
		/// Android globals pointing at the host's application and the Droid assembly, for MvvmCross
		/// code that resolves IMvxAndroidGlobals.
		/// </summary>
		private class Globals : IMvxAndroidGlobals
		{
			public Context ApplicationContext => ActivityHost.Application;
			public string ExecutableNamespace => "ObvaTec.Droid";
			public Assembly ExecutableAssembly => typeof(CarePresenter).Assembly;
		}

		/// <summary>
		/// The tests move the app to the front or the background through this monitor's OnResume
		/// and OnPause.
		/// </summary>
		private readonly CareAndroidLifetimeMonitor _monitor = new CareAndroidLifetimeMonitor();
		/// <summary>
		/// Every notification raised by NotificationArrived, in arrival order.
		/// </summary>
		private readonly List<LocalNotification> _shown = new List<LocalNotification>();
		private readonly DroidNotificationRegistry _registry = new DroidNotificationRegistry();

		public AlarmReceiverTests()
		{
			MvxSimpleIoCContainer.Reset();
			CommonKit.ForgetTexts();
			ActivityHost.Reset();
			Mvx.RegisterSingleton<IMvxAndroidGlobals>(new Globals());
			Mvx.RegisterSingleton<ISimpleText>(new KeyText());
			// wired as in Setup.InitializePlatformServices; NotificationDisplayer listens on NotificationArrived
			Mvx.RegisterSingleton<INotificationRouter>(_monitor);
			_monitor.NotificationArrived += (s, e) => _shown.Add(e.Value);
		}

		/// <summary>
		/// Stamps the notification with the current time so its alarm is due at once, then hands it
		/// to the registry.
		/// </summary>
		private void Schedule(LocalNotification notification)
		{
			notification.When = DateTime.Now;
			_registry.Schedule("", "", true, null, notification);
		}

		[Fact]
		public void EachAlarmReachesTheNotificationDisplayerWhileTheAppIsInFront()
		{
			_monitor.OnResume(new Activity());
			Schedule(new DownloadNotification());
			Schedule(new EventNotification { EventId = 7, Summary = "Take pills" });
			Schedule(new MessageNotification { MessageId = 9, MessageText = "Hello", MessageSender = "Nurse" });

			// The assertions below expect the alarms to arrive in the order they were scheduled.
			foreach (var alarm in ActivityHost.Alarms)
				ActivityHost.FireAlarm(alarm);

			Assert.Equal(3, _shown.Count);
			Assert.IsType<DownloadNotification>(_shown[0]);
			var reminder = Assert.IsType<EventNotification>(_shown[1]);
			Assert.Equal(7, reminder.EventId);
			Assert.Equal("Take pills", reminder.Summary);
			var message = Assert.IsType<MessageNotification>(_shown[2]);
			Assert.Equal(9, message.MessageId);
			Assert.Equal("Hello", message.MessageText);
			Assert.Equal("Nurse", message.MessageSender);
			// With the app in front, nothing goes to the status bar.
			Assert.Empty(ActivityHost.Notifications);
		}

		[Fact]
		public void InTheBackgroundAnAlarmGoesToTheStatusBarWhereTheRegistryCancelsIt()
		{
			var activity = new Activity();
			_monitor.OnResume(activity);
			_monitor.OnPause(activity);
			Schedule(new EventNotification { EventId = 7, Summary = "Take pills" });

			// Single also checks that exactly one alarm was scheduled.
			ActivityHost.FireAlarm(ActivityHost.Alarms.Single());

			Assert.Empty(_shown);
			// The status bar entry is keyed by the event id 7, which is what CancelForEventId is
			// then given.
			Assert.True(ActivityHost.Notifications.ContainsKey(7));
			_registry.CancelForEventId(7);
			Assert.Empty(ActivityHost.Notifications);
		}
	}
}
