// The host's part: starts the app's launcher activity on the Android stand-in and takes typed input as a person's touches,
// printing the top activity's views and any dialog that is showing after each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.Example
{
	public static class Program
	{
		const string Help =
			"Commands: tap <id> | type <id> <text> | pick <id> <index> | drag <id> <dx> <dy> | pull <id> | link <id> <href> | ringtone <name> | back\n" +
			"  | start <activity> [name=value ...] | push <text> | party <user> <action> [to] | network on|off | wait <seconds> | widget [tap] | show | quit\n" +
			"  tap: touch the view with that id name; type: put text into that field; pick: touch row <index> (from 0) of that list\n" +
			"  (or turn that wheel to item <index>; a list without an id: #n, the n-th list showing, from 0);\n" +
			"  drag: put a finger on the view, move it by dx,dy, lift it;\n" +
			"  pull: drag that list (or its refresh layout) down from the top and let go; link: follow a link of the page in that web view;\n" +
			"  ringtone: the ringtone picker the app opened answers with the sound of that name (none: silent);\n" +
			"  start: start the app's activity of that class name, with those intent extras (its view model's Init parameters),\n" +
			"  as Android's activity manager does.\n" +
			"  push <text>: a push message with that text arrives, as Play services hand it to the app's listener service;\n" +
			"  party <user> <action> [to]: the server plays that seeded user's device for a video call: online, offline,\n" +
			"  call <to>, answer, hangup, leave, form (open/show the shared form), hideform;\n" +
			"  network: the device's network goes off (airplane mode) or back on;\n" +
			"  wait: time passes; the alarms that come due ring (the device's alarm clock).\n" +
			"  widget: the launcher sends the home-screen widget its update and shows it; widget tap: touch the widget.\n" +
			"  quit (or the end of input): home is pressed (the top activity pauses and stops), then the process ends.";

		/// <summary>Arguments: [--fresh] (forget what the device holds: settings, files). OBVATEC_SERVER gives the server (default http://127.0.0.1:5000).</summary>
		public static int Main(string[] args)
		{
			// The app blocks pool threads while it waits on the network, as it may on a device: enough threads start at once (as in tests/TestSetup.cs).
			System.Threading.ThreadPool.SetMinThreads(64, 64);
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OBVATEC_SERVER")))
				Environment.SetEnvironmentVariable("OBVATEC_SERVER", "http://127.0.0.1:5000");
			ActivityHost.AppFolder = AppContext.BaseDirectory;
			ActivityHost.DataFolder = Path.Combine(AppContext.BaseDirectory, "device");
			if (args.Contains("--fresh") && Directory.Exists(ActivityHost.DataFolder))
				Directory.Delete(ActivityHost.DataFolder, true);
			ActivityHost.ResourceType = typeof(ObvaTec.Droid.Resource);
			ActivityHost.Reset();
			ActivityHost.ServiceFactories.TryAdd(Android.Content.Context.ConnectivityService, c => new Android.Net.ConnectivityManager());

			Console.WriteLine("Server: " + Environment.GetEnvironmentVariable("OBVATEC_SERVER"));
			Console.WriteLine(Help);
			Step(() => ActivityHost.Launch(typeof(ObvaTec.Droid.SplashScreen)));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) continue;
				var command = parts[0].ToLowerInvariant();
				if (command == "quit" || command == "exit") break;
				try
				{
					switch (command)
					{
						case "tap" when parts.Length == 2: Step(() => Tap(Find(parts[1]))); break;
						case "type" when parts.Length >= 2: Step(() => Type(Find(parts[1]), parts.Length == 3 ? parts[2] : "")); break;
						case "pick" when parts.Length == 3: Step(() => Pick(Find(parts[1]), Index(parts[2]))); break;
						case "pull" when parts.Length == 2: Step(() => Pull(Find(parts[1]))); break;
						case "link" when parts.Length == 3: Step(() => Link(Find(parts[1]), parts[2])); break;
						case "ringtone" when parts.Length >= 2: Step(() => Ringtone(string.Join(" ", parts.Skip(1)))); break;
						case "back": Step(ActivityHost.Back); break;
						case "start" when parts.Length >= 2: Step(() => Start(parts[1], parts.Length == 3 ? parts[2] : "")); break;
						case "push" when parts.Length >= 2: Step(() => Push(string.Join(" ", parts.Skip(1)))); break;
						case "drag" when parts.Length == 3: Step(() => Drag(Find(parts[1]), parts[2])); break;
						case "network" when parts.Length == 2 && (parts[1] == "on" || parts[1] == "off"): Step(() => Network(parts[1] == "on")); break;
						case "wait" when parts.Length == 2: Wait(Index(parts[1])); break;
						case "widget": Step(() => Widget(parts.Length > 1 && parts[1] == "tap")); break;
						case "show": Step(() => { }); break;
						case "party" when parts.Length == 3: Step(() => Party(parts[1], parts[2])); break;
						default: Console.WriteLine(Help); break;
					}
				}
				catch (InputError e)
				{
					Console.WriteLine("! " + e.Message);
				}
				catch (Exception e)
				{
					// As on a device: an exception the app does not catch stops it.
					Console.WriteLine("! the app has stopped: " + e.GetType().Name + ": " + e.Message);
					return 1;
				}
			}
			// quit or the end of input: as a person leaves the app, home is pressed (the top activity pauses and stops) and what
			// the app starts then settles, as every step's work does; then the process ends.
			Step(ActivityHost.Home);
			return 0;
		}

		/// <summary>A step a person can't take (no such view, not a list ...): said, and nothing happens.</summary>
		class InputError : Exception
		{
			public InputError(string message) : base(message) { }
		}

		/// <summary>Starts an activity of the app by its class name (as "am start -n" does), with string extras "name=value".</summary>
		static void Start(string className, string extras)
		{
			var type = typeof(ObvaTec.Droid.Resource).Assembly.GetTypes()
				.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == className || t.FullName == className))
				?? throw new InputError("the app has no activity '" + className + "'");
			var intent = new Android.Content.Intent(ActivityHost.Application, type);
			var values = new Dictionary<string, string>();
			foreach (var extra in extras.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var pair = extra.Split(new[] { '=' }, 2);
				if (pair.Length != 2) throw new InputError("'" + extra + "' is not name=value");
				intent.PutExtra(pair[0], pair[1]);
				values[pair[0]] = pair[1];
			}
			// An MvvmCross view reads its view model's Init parameters from the request the intent carries.
			MvxAndroidViewsContainer views;
			var viewModelType = values.Count > 0 && Mvx.TryResolve(out views) ? views.GetViewModelType(type) : null;
			if (viewModelType != null)
				intent.PutExtra(MvxAndroidViewModelRequests.ExtraName, MvxAndroidViewModelRequests.Serialize(
					new MvxViewModelRequest(viewModelType, new MvxBundle(values), null, MvxRequestedBy.Unknown)));
			ActivityHost.Launch(type, intent);
		}

		/// <summary>Hands a push message ("message" = text) to the app's service that takes the GCM RECEIVE intent, as Play services do.</summary>
		static void Push(string text)
		{
			var service = typeof(ObvaTec.Droid.Resource).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
				.Any(f => f.Actions.Contains(Android.Gms.Gcm.GcmListenerService.ActionReceive))) ?? throw new InputError("the app takes no push messages");
			var data = new Android.OS.Bundle();
			data.PutString("message", text);
			var shown = ActivityHost.Notifications.Values.ToList();
			Android.Gms.Gcm.GcmListenerService.Deliver(service, "/topics/global", data);
			ActivityHost.WaitFor(() => ActivityHost.Notifications.Values.Except(shown).Any(), 1000);
			foreach (var n in ActivityHost.Notifications.Values.Except(shown))
				Console.WriteLine("(notification: " + n.ContentTitle + ")");
		}

		/// <summary>Asks the server replacement to act as another user's device (the second party of a video call).</summary>
		static void Party(string user, string rest)
		{
			var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var url = Environment.GetEnvironmentVariable("OBVATEC_SERVER").TrimEnd('/') + "/video/party?user=" + Uri.EscapeDataString(user) +
				"&action=" + Uri.EscapeDataString(words[0]) + (words.Length > 1 ? "&to=" + Uri.EscapeDataString(words[1]) : "");
			using (var http = new System.Net.Http.HttpClient())
				Console.WriteLine("party: " + http.PostAsync(url, null).Result.Content.ReadAsStringAsync().Result);
		}

		/// <summary>The system's ringtone picker, which the app opened, answers with the sound of that name ("none": silent).</summary>
		static void Ringtone(string name)
		{
			var picker = ActivityHost.ExternalIntents.LastOrDefault(x => x.Intent.Action == Android.Media.RingtoneManager.ActionRingtonePicker)
				?? throw new InputError("no ringtone picker is open");
			var data = new Android.Content.Intent();
			if (name != "none") data.PutExtra(Android.Media.RingtoneManager.ExtraRingtonePickedUri, Android.Net.Uri.Parse("content://media/internal/audio/media/" + name));
			ActivityHost.DeliverResult((Activity)picker.From, picker.RequestCode, Result.Ok, data);
		}

		/// <summary>A finger put on the view (in the middle of its width, a third of its height down: on a wheel, above its hub), moved by dx,dy
		/// pixels in ten steps and lifted (the touch events Android delivers).</summary>
		static void Drag(View view, string by)
		{
			var d = by.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float dx, dy;
			if (d.Length != 2 || !float.TryParse(d[0], out dx) || !float.TryParse(d[1], out dy)) throw new InputError("drag <id> <dx> <dy>");
			float x = view.Width / 2, y = view.Height / 3;
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0));
			for (var step = 1; step <= 10; step++)
				view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Move, x + dx * step / 10, y + dy * step / 10, 0));
			view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, x + dx, y + dy, 0));
		}

		/// <summary>The device leaves or joins its Wi-Fi network; Android tells the app by the connectivity broadcast.</summary>
		static void Network(bool on)
		{
			Android.Net.ConnectivityManager.ActiveType = on ? Android.Net.ConnectivityType.Wifi : (Android.Net.ConnectivityType?)null;
			ActivityHost.Application.SendBroadcast(new Android.Content.Intent(Android.Net.ConnectivityManager.ConnectivityAction));
		}

		/// <summary>Lets seconds pass as on a device: each alarm rings when it comes due; then prints the screen.</summary>
		static void Wait(int seconds)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < until && !ActivityHost.ProcessKilled)
			{
				ActivityHost.FireDueAlarms();
				ActivityHost.WaitFor(() => false, 500);
			}
			Step(() => ActivityHost.FireDueAlarms());
		}

		/// <summary>The launcher's part for the app's widget: it is on the home screen (id 1), gets its update broadcast and shows its
		/// views' texts; a tap sends the click intent of the view that has one.</summary>
		static void Widget(bool tap)
		{
			var provider = new Android.Content.ComponentName(ActivityHost.Application, typeof(ObvaTec.Droid.Widget.CareWidget));
			Android.Appwidget.AppWidgetManager.WidgetIds[provider.ClassName] = new[] { 1 };
			Android.Widget.RemoteViews views;
			if (!tap)
			{
				var update = new Android.Content.Intent(Android.Appwidget.AppWidgetManager.ActionAppwidgetUpdate).SetComponent(provider);
				ActivityHost.Application.SendBroadcast(update);
				ActivityHost.WaitFor(() => Android.Appwidget.AppWidgetManager.WidgetViews.ContainsKey(1), 2000);
			}
			if (!Android.Appwidget.AppWidgetManager.WidgetViews.TryGetValue(1, out views)) throw new InputError("the widget shows nothing yet");
			foreach (var text in views.Texts) Console.WriteLine("  widget " + IdName(text.Key) + " : \"" + text.Value + "\"");
			if (tap)
				(views.ClickIntents.Values.FirstOrDefault() ?? throw new InputError("the widget takes no touch")).Send();
		}

		static int Index(string text)
		{
			int index;
			if (!int.TryParse(text, out index)) throw new InputError("'" + text + "' is not a row number");
			return index;
		}

		/// <summary>Does one step, lets the app's queued and background work settle, then prints the screen.</summary>
		static void Step(Action action)
		{
			var outside = ActivityHost.ExternalIntents.Count;
			action();
			var last = Screen();
			var stableSince = DateTime.UtcNow;
			var until = DateTime.UtcNow.AddSeconds(15);
			while (DateTime.UtcNow < until && DateTime.UtcNow - stableSince < TimeSpan.FromMilliseconds(800))
			{
				ActivityHost.WaitFor(() => false, 100);
				var now = Screen();
				if (now != last) { last = now; stableSince = DateTime.UtcNow; }
			}
			Console.Write(last);
			// What the app handed to other apps (browser, installer, dialer ...): the host's part, shown as it happens.
			foreach (var start in ActivityHost.ExternalIntents.Skip(outside))
				Console.WriteLine("  [started outside the app: " + start.Intent + "]");
			if (ActivityHost.ProcessKilled) Console.WriteLine("(the app has ended)");
		}

		/// <summary>The window a touch reaches: the top dialog that is showing, else the top activity.</summary>
		static View TopWindow()
		{
			var dialog = ActivityHost.Dialogs.LastOrDefault(d => d.IsShowing);
			return dialog != null ? dialog.Window.DecorView : ActivityHost.Top?.Window.DecorView;
		}

		static View Find(string idName)
		{
			var root = TopWindow() ?? throw new InputError("no screen is showing");
			// "#n": the n-th list showing (from 0), for lists a screen builds without an id.
			int n;
			if (idName.StartsWith("#") && int.TryParse(idName.Substring(1), out n))
				return Views(root).Where(v => v is AdapterView && Shown(v)).ElementAtOrDefault(n) ?? throw new InputError("no list " + idName + " is showing");
			return Views(root).FirstOrDefault(v => IdName(v.Id) == idName && Shown(v))
				?? throw new InputError("no view '" + idName + "' is showing");
		}

		static void Tap(View view)
		{
			if (!view.Enabled) throw new InputError(IdName(view.Id) + " is not enabled");
			view.PerformClick();
		}

		static void Type(View view, string text)
		{
			var field = view as EditText ?? throw new InputError(IdName(view.Id) + " is not a text field");
			if (!field.Enabled) throw new InputError(IdName(view.Id) + " is not enabled");
			field.RequestFocus();
			field.Text = text;
		}

		/// <summary>Touches a row of a list: the clickable view in the row gets the touch, else the list's item click.</summary>
		static void Pick(View view, int index)
		{
			if (view is Android.Widget.Wheel.WheelView wheel) { wheel.SetCurrentItem(index); return; }
			// a list may sit inside its view, as a pull-to-refresh list's does (its row 0 is the pull header)
			var list = view as AdapterView ?? Views(view).OfType<AdapterView>().FirstOrDefault() ?? throw new InputError(IdName(view.Id) + " is not a list");
			var adapter = list.Adapter;
			if (adapter == null || index < 0 || index >= adapter.Count) throw new InputError("no row " + index + " in " + IdName(view.Id));
			var row = Rows(list).ElementAtOrDefault(index) ?? adapter.GetView(index, null, list);
			var target = Views(row).FirstOrDefault(v => v.Clickable && v.Enabled && Shown(v));
			if (target != null) target.PerformClick();
			else list.PerformItemClick(row, index, adapter.GetItemId(index));
		}

		/// <summary>A drag down from the top and a release: a refresh layout around the view refreshes, else the view takes the touches.</summary>
		static void Pull(View view)
		{
			for (var v = view; v != null; v = v.Parent as View)
				if (v is Android.Support.V4.Widget.SwipeRefreshLayout refresh) { refresh.PullToRefresh(); return; }
			foreach (var (action, y) in new[] { (MotionEventActions.Down, 0f), (MotionEventActions.Move, 200f), (MotionEventActions.Up, 200f) })
				view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, 0, y, 0));
		}

		/// <summary>Follows a link that the page in the web view holds (href="..."), relative to the page's address.</summary>
		static void Link(View view, string href)
		{
			var web = view as Android.Webkit.WebView ?? throw new InputError(IdName(view.Id) + " is not a web view");
			var file = web.Url != null && web.Url.StartsWith("file:") ? "/" + web.Url.Substring(5).TrimStart('/') : null;
			var page = file != null ? (File.Exists(file) ? File.ReadAllText(file) : null) : web.Data;
			if (page == null || !page.Contains("href=\"" + href + "\"")) throw new InputError("the page has no link to '" + href + "'");
			web.Navigate(file != null && !href.Contains(":") ? "file://" + Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), href)) : href);
		}

		static IEnumerable<View> Rows(AdapterView list)
		{
			for (var i = 0; i < list.ChildCount; i++)
				yield return list.GetChildAt(i);
		}

		static IEnumerable<View> Views(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				for (var i = 0; i < group.ChildCount; i++)
					foreach (var child in Views(group.GetChildAt(i)))
						yield return child;
		}

		static bool Shown(View view)
		{
			for (var v = view; v != null; v = v.Parent as View)
				if (v.Visibility != ViewStates.Visible) return false;
			return true;
		}

		static readonly Dictionary<int, string> androidIds = typeof(Android.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(f => f.FieldType == typeof(int)).GroupBy(f => (int)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name.ToLowerInvariant());

		static string IdName(int id)
		{
			if (id == View.NoId) return null;
			string name;
			return androidIds.TryGetValue(id, out name) ? name : ResourceIdManager.GetName(id);
		}

		/// <summary>The top activity and its views (id name, type, text, visibility), then any dialog that is showing.</summary>
		static string Screen()
		{
			var text = new System.Text.StringBuilder();
			var top = ActivityHost.Top;
			text.AppendLine("== " + (top == null ? "(no activity)" : top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : " \"" + top.Title + "\"")));
			if (top != null) Describe(top.Window.DecorView, 1, text);
			foreach (var dialog in ActivityHost.Dialogs.Where(d => d.IsShowing))
			{
				text.AppendLine("  [dialog " + dialog + "]");
				Describe(dialog.Window.DecorView, 2, text);
			}
			return text.ToString();
		}

		static void Describe(View view, int depth, System.Text.StringBuilder text)
		{
			var id = IdName(view.Id);
			var label = view is TextView t ? t.Text : null;
			var shown = id != null && id != "content" || !string.IsNullOrEmpty(label);
			if (shown)
			{
				text.Append(new string(' ', depth * 2)).Append(id ?? "-").Append(" : ").Append(view.GetType().Name);
				if (label != null) text.Append(" \"").Append(label).Append('"');
				if (view is CompoundButton c) text.Append(c.Checked ? " [x]" : " [ ]");
				if (view is ProgressBar p && !p.Indeterminate) text.Append(" " + p.Progress + "/" + p.Max);
				if (view is Android.Widget.Wheel.WheelView w) text.Append(" [" + w.GetCurrentItem() + "]");
				if (view is Android.Webkit.WebView web && web.Url != null) text.Append(" \"" + (web.Title ?? (web.Url == "about:blank" ? web.Data : null)) + "\" <" + web.Url + ">");
				if (view.Background is Android.Graphics.Drawables.ColorDrawable colour) text.Append(" {" + colour.Color + "}");
				if (view.Background is Android.Graphics.Drawables.GradientDrawable shape) text.Append(" {" + shape.Color + "}");
				if (view.Visibility != ViewStates.Visible) text.Append(" (").Append(view.Visibility.ToString().ToLowerInvariant()).Append(')');
				if (!view.Enabled) text.Append(" (disabled)");
				if (view is AdapterView list && list.Adapter != null) text.Append(" (" + list.Adapter.Count + " rows)");
				text.AppendLine();
			}
			if (view.Visibility == ViewStates.Gone) return;
			if (view is ViewGroup group)
				for (var i = 0; i < group.ChildCount; i++)
					Describe(group.GetChildAt(i), shown ? depth + 1 : depth, text);
		}
	}
}
