/*
 * Checks how CarePresenter handles presentation hints and which intent flags its root screens get
 * on the ActivityHost test host. Boot resets the container and host and fills a views container
 * from the Droid and common assemblies, so view models map to activities. It registers fakes for
 * the application service and ISyncDataService, with CanSyncData answering true. It returns the
 * sync fake so a test can read its recorded calls. ProbePresenter exposes the protected
 * CreateIntentForRequest, so flags can be read without starting an activity.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid;
using ObvaTec.Tests.Common;
using Xunit;

namespace ObvaTec.Tests.Droid
{
	public class CarePresenterTests
	{
		private class Globals : IMvxAndroidGlobals
		{
			public Context ApplicationContext => ActivityHost.Application;
			public string ExecutableNamespace => "ObvaTec.Droid";
			public Assembly ExecutableAssembly => typeof(CarePresenter).Assembly;
		}

		private class ProbePresenter : CarePresenter
		{
			public Intent IntentFor(Type viewModel) => CreateIntentForRequest(new MvxViewModelRequest(viewModel, null, null, null));
		}

		private static Fake Boot()
		{
			MvxSimpleIoCContainer.Reset();
			ActivityHost.Reset();
			Mvx.RegisterSingleton<IMvxAndroidGlobals>(new Globals());
			var views = new MvxAndroidViewsContainer();
			views.Fill(new[] { typeof(CarePresenter).Assembly }, new[] { typeof(ModuleMenuViewModel).Assembly });
			Mvx.RegisterSingleton(views);
			Mvx.RegisterSingleton(Fake.Of<IApplicationService>());
			var sync = Fake.Of<ISyncDataService>();
			Mvx.RegisterSingleton(sync);
			Fake.Of(sync).Returns["CanSyncData"] = true;
			return Fake.Of(sync);
		}

		[Fact]
		public void EveryHintButTheEarlyReturningOnesIsFollowedBySync()
		{
			var sync = Boot();
			var presenter = new CarePresenter();

			presenter.ChangePresentation(new ShowMainPageHint());
			presenter.ChangePresentation(new UpdateEventFromWeb(true));
			// The main page hint and the web event update leave sync untouched.
			Assert.Empty(sync.Calls);

			presenter.ChangePresentation(new CloseToAppHint());
			presenter.ChangePresentation(new ShowCloseCallHint());
			// Each of the two later hints asks CanSyncData and then calls SyncData, in that order.
			Assert.Equal(new[] { "CanSyncData", "SyncData", "CanSyncData", "SyncData" }, sync.Calls.Select(c => c.Key));
			// Across all four hints, exactly one StopSounds call is expected.
			Assert.Single(Fake.Of(Mvx.Resolve<IApplicationService>()).Calls, c => c.Key == "StopSounds");
		}

		[Fact]
		public void RootScreensOpenAsNewTasksOnTopOfAClearedStack()
		{
			Boot();
			var presenter = new ProbePresenter();

			foreach (var root in new[] { typeof(ModuleMenuViewModel), typeof(PickLanguageViewModel), typeof(MainViewModel) })
			{
				var flags = presenter.IntentFor(root).Flags;
				// HasFlag with the combined value needs both ClearTop and NewTask; the view
				// model's name labels a failing case.
				Assert.True(flags.HasFlag(ActivityFlags.ClearTop | ActivityFlags.NewTask), root.Name);
			}
			// A non-root screen such as settings opens without NewTask.
			Assert.False(presenter.IntentFor(typeof(SettingsViewModel)).Flags.HasFlag(ActivityFlags.NewTask));
		}
	}
}
