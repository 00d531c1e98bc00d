using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Widget;
using CareSite;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using ObvaTec.Common.Services;
using Xunit;

namespace ObvaTec.Tests.Start
{
	/// <summary>
	/// A device with the app installed, pointed at the server replacement on a free loopback port through OBVATEC_SERVER.
	/// Start() runs the launcher as the home screen does; Restart() is a new process on the same device (settings kept).
	/// </summary>
	public sealed class Device : IDisposable
	{
		public readonly CareServer Server = CareServer.Start(port: 0);
		readonly string _data = Path.Combine(Path.GetTempPath(), "obvatec-start-" + Guid.NewGuid().ToString("N"));

		public Device()
		{
			Environment.SetEnvironmentVariable("OBVATEC_SERVER", Server.BaseUrl.TrimEnd('/'));
			ActivityHost.AppFolder = AppContext.BaseDirectory;
			ActivityHost.DataFolder = _data;
			ActivityHost.ResourceType = typeof(ObvaTec.Droid.Resource);
			ActivityHost.ServiceFactories.TryAdd(Android.Content.Context.ConnectivityService, c => new Android.Net.ConnectivityManager());
		}

		public IAppSettings Settings => Mvx.Resolve<IAppSettings>();

		public Activity Start()
		{
			NewProcess();
			ActivityHost.Launch(typeof(ObvaTec.Droid.SplashScreen));
			return Settle(() => !(ActivityHost.Top is ObvaTec.Droid.SplashScreen));
		}

		/// <summary>The app's process state goes with the process: signalling, IoC, the host, and the text cache of "key".Local().</summary>
		static void NewProcess()
		{
			// Signalling is process-wide: it ends with the process, and the next one starts a fresh hub.
			ObvaTec.Droid.VideoMeeting.VideoMeetingApp.Instance.StopSignalling(e => { });
			typeof(ObvaTec.Services.VideoMeeting.Signalling).GetField("_Signalling", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			MvxSimpleIoCContainer.Reset();
			ActivityHost.Reset();
			typeof(LanguageExtensions).GetField("_simpleText", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>Runs the UI queue until background work (server calls) has settled; returns the top activity.</summary>
		public static Activity Settle(Func<bool> until = null)
		{
			if (until != null)
				Assert.True(ActivityHost.WaitFor(until, 15000), "timed out; top is " + ActivityHost.Top);
			ActivityHost.WaitFor(() => false, 300);
			return ActivityHost.Top;
		}

		public static T Wait<T>() where T : Activity
		{
			return (T)Settle(() => ActivityHost.Top is T);
		}

		/// <summary>The view with that id name in the top dialog, else the top activity.</summary>
		public static T View<T>(string idName) where T : View
		{
			var dialog = ActivityHost.Dialogs.LastOrDefault(d => d.IsShowing);
			var root = dialog != null ? dialog.Window.DecorView : ActivityHost.Top.Window.DecorView;
			var id = (int)typeof(ObvaTec.Droid.Resource.Id).GetField(idName).GetValue(null);
			return (T)root.FindViewById(id);
		}

		public static string Text(string idName)
		{
			return View<TextView>(idName).Text;
		}

		public static void Tap(string idName)
		{
			View<View>(idName).PerformClick();
			Settle();
		}

		public static void Type(string idName, string text)
		{
			View<EditText>(idName).Text = text;
		}

		/// <summary>The rows of a list as the person sees them (the text of each row).</summary>
		public static string[] Rows(string listIdName)
		{
			var list = View<AdapterView>(listIdName);
			return Enumerable.Range(0, list.Adapter.Count).Select(i => RowText(list.Adapter.GetView(i, null, list))).ToArray();
		}

		static string RowText(View row)
		{
			if (row is TextView t) return t.Text;
			var group = row as ViewGroup;
			return group == null ? null : Enumerable.Range(0, group.ChildCount).Select(i => RowText(group.GetChildAt(i))).FirstOrDefault(s => !string.IsNullOrEmpty(s));
		}

		/// <summary>Touches row index of a list: the clickable view in the row takes it, else the list's item click.</summary>
		public static void Pick(string listIdName, int index)
		{
			var list = View<AdapterView>(listIdName);
			var row = list.ChildCount > index ? list.GetChildAt(index) : list.Adapter.GetView(index, null, list);
			var target = Flatten(row).FirstOrDefault(v => v.Clickable);
			if (target != null) target.PerformClick();
			else list.PerformItemClick(row, index, list.Adapter.GetItemId(index));
			Settle();
		}

		static System.Collections.Generic.IEnumerable<View> Flatten(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				for (var i = 0; i < group.ChildCount; i++)
					foreach (var child in Flatten(group.GetChildAt(i)))
						yield return child;
		}

		/// <summary>Chooses the server's site and signs in through the web sign-in dialog.</summary>
		public static void SignIn(string user, string password)
		{
			Pick("subdomainsListView", 0);
			Settle(() => ActivityHost.Dialogs.Any(d => d.IsShowing && d is ObvaTec.Droid.Controls.ApolloWebLoginDialog));
			Type("usernameEditText", user);
			Type("passwordEditText", password);
			Tap("yes_button");
		}

		public void Dispose()
		{
			NewProcess();
			Environment.SetEnvironmentVariable("OBVATEC_SERVER", null);
			Server.Dispose();
			try { Directory.Delete(_data, true); } catch (IOException) { }
		}
	}
}
