// Stand-in for Mono.Android (the Android system side): ActivityHost runs the app in-process - activity stack and lifecycle,
// the UI queue, dialogs, services, broadcasts, alarms, notifications, toasts - and holds the host's settings (folders, package and manifest, Resource type).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public static class ActivityHost
	{
		// data guards the lists (held briefly, any thread); step runs host steps one at a time on the UI thread.
		static readonly object data = new object(), step = new object();

		// ---- settings ----
		static string prefsFolder, packageName;
		static Type launcherType;
		static Application application;

		// Folder of the app's Resources/ (layout, values) and Assets/; the app's output folder by default.
		public static string AppFolder { get; set; } = AppContext.BaseDirectory;
		// Root of the app's private and external storage (files, cache, sdcard ...).
		public static string DataFolder { get; set; } = Path.Combine(Path.GetTempPath(), "android-standin");
		// Folder of the shared preferences files; DataFolder/shared_prefs by default.
		public static string PreferencesFolder { get => prefsFolder ?? Path.Combine(DataFolder, "shared_prefs"); set { prefsFolder = value; SharedPreferences.ForgetAll(); } }
		// The app's generated Resource class (found by name when unset).
		public static Type ResourceType { get => ResourceIdManager.ResourceType; set => ResourceIdManager.ResourceType = value; }
		// The app's AndroidManifest.xml (in AppFolder) gives its package, version and the application's meta-data, unless the host sets them.
		static XElement manifest;
		static XElement Manifest => manifest ??= File.Exists(Path.Combine(AppFolder, "AndroidManifest.xml")) ? XElement.Load(Path.Combine(AppFolder, "AndroidManifest.xml")) : new XElement("manifest");
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static string versionName; static int? versionCode; static Bundle metaData;
		public static string PackageName { get => packageName ?? (string)Manifest.Attribute("package") ?? ResourceType?.Namespace?.ToLowerInvariant() ?? "app"; set => packageName = value; }
		public static string VersionName { get => versionName ?? (string)Manifest.Attribute(android + "versionName") ?? "1.0"; set => versionName = value; }
		public static int VersionCode { get => versionCode ?? (int?)Manifest.Attribute(android + "versionCode") ?? 1; set => versionCode = value; }
		public static Bundle MetaData
		{
			get => metaData ??= Manifest.Elements("application").Elements("meta-data").Aggregate(new Bundle(), (b, m) => { b.PutString((string)m.Attribute(android + "name"), (string)m.Attribute(android + "value")); return b; });
			set => metaData = value;
		}
		// Other packages the device has installed (Chrome and Play services on a fresh device).
		static readonly string[] DefaultPackages = { "com.android.chrome", "com.google.android.gms" };
		public static List<string> InstalledPackages { get; } = new List<string>(DefaultPackages);
		// The thread that counts as Android's main thread: set by Launch/Reset; when unset every thread is.
		public static Thread UiThread { get; set; }
		public static bool IsUiThread => UiThread == null || UiThread == Thread.CurrentThread;

		public static Application Application
		{
			get
			{
				lock (data)
				{
					if (application != null) return application;
					application = new Application();
				}
				application.OnCreate();
				return application;
			}
			set { lock (data) application = value; }
		}

		// The activity marked [Activity(MainLauncher = true)].
		public static Type LauncherType
		{
			get => launcherType ?? (launcherType = AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
			set => launcherType = value;
		}

		internal static Java.IO.File Folder(string sub)
		{
			var path = Path.Combine(DataFolder, sub);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static IEnumerable<Type> AppTypes()
			=> AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(ActivityHost).Assembly && !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });
		internal static Type FindType(string name)
		{
			if (name == null) return null;
			lock (typeCache)
			{
				if (!typeCache.TryGetValue(name, out var t))
				{
					t = AppTypes().FirstOrDefault(x => x.FullName == name) ?? AppTypes().FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase))
						?? typeof(ActivityHost).Assembly.GetTypes().FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase));
					typeCache[name] = t;
				}
				return t;
			}
		}

		// ---- reset and start ----

		// Forgets everything the device holds (stack, dialogs, alarms, notifications, receivers, services, queue) and makes the calling thread the UI thread.
		// As Xamarin starts the app's process, SpecialFolder.Personal is the app's files folder (.NET on Linux reads it from XDG_DOCUMENTS_DIR).
		public static void Reset()
		{
			System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Folder("files").Path);
			lock (data)
			{
				stack.Clear(); dialogs.Clear(); alarms.Clear(); notifications.Clear(); receivers.Clear(); services.Clear();
				ops.Clear(); toasts.Clear(); externalIntents.Clear(); downloads.Clear(); systemServices.Clear(); broadcasts.Clear(); StickyBroadcasts.Clear();
				DefaultSticky();
				InstalledPackages.Clear(); InstalledPackages.AddRange(DefaultPackages);
				lock (posted) posted.Clear();
				processing = false;
				application = null;
				ProcessKilled = false;
				UiThread = Thread.CurrentThread;
			}
			SharedPreferences.ForgetAll();
			PendingIntent.ForgetAll();
		}

		// Starts the launcher activity (or the given one) as the home screen does and returns the top activity afterwards.
		public static Activity Launch(Type activityType = null, Intent intent = null)
		{
			if (UiThread == null) UiThread = Thread.CurrentThread;
			ProcessKilled = false;
			var type = activityType ?? LauncherType ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] activity found; set ActivityHost.LauncherType.");
			intent = intent ?? new Intent(Application, type).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
			StartActivity(Application, intent.AddFlags(ActivityFlags.NewTask), -1);
			return Top;
		}

		// ---- host steps: one at a time; a step started inside another runs when the first is done ----
		static readonly Queue<Action> ops = new Queue<Action>();
		static bool processing;

		internal static void Enqueue(Action op)
		{
			if (!IsUiThread) { Post(() => Enqueue(op), 0, null); return; }
			lock (step)
			{
				ops.Enqueue(op);
				if (processing) return;
				processing = true;
				try
				{
					InUiContext(() => { while (ops.Count > 0) ops.Dequeue()(); });
				}
				catch
				{
					ops.Clear();
					throw;
				}
				finally { processing = false; }
			}
			RunPending();
		}

		// ---- activity stack ----
		static readonly List<Activity> stack = new List<Activity>();

		// Bottom to top.
		public static IReadOnlyList<Activity> Activities { get { lock (data) return stack.ToList(); } }
		public static Activity Top { get { lock (data) return stack.LastOrDefault(); } }
		public static bool ProcessKilled { get; private set; }

		public class ExternalStart
		{
			public Context From { get; set; }
			public Intent Intent { get; set; }
			public int RequestCode { get; set; }
		}
		static readonly List<ExternalStart> externalIntents = new List<ExternalStart>();
		// Intents for activities the app does not hold (a browser, the dialer, a picker ...); complete one with DeliverResult.
		public static IReadOnlyList<ExternalStart> ExternalIntents { get { lock (data) return externalIntents.ToList(); } }

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			var type = intent.Component?.ResolveType();
			if (type == null && DeviceCamera.Answers(from, intent, requestCode)) return;
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
			{
				lock (data) externalIntents.Add(new ExternalStart { From = from, Intent = intent, RequestCode = requestCode });
				return;
			}
			Enqueue(() => DoStart(requestCode >= 0 ? from as Activity : null, intent, requestCode, type));
		}

		// Hands the result of an external start (or any result) to the activity that asked for it.
		public static void DeliverResult(Activity caller, int requestCode, Result resultCode, Intent data)
			=> Enqueue(() => { if (!caller.IsDestroyed) caller.PerformActivityResult(requestCode, resultCode, data); });

		static bool NoHistory(Activity a) => (a.Intent?.Flags & ActivityFlags.NoHistory) != 0 || a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

		static void DoStart(Activity caller, Intent intent, int requestCode, Type type)
		{
			var flags = intent.Flags;
			var singleTop = (flags & ActivityFlags.SingleTop) != 0 || type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Content.PM.LaunchMode.SingleTop;
			if ((flags & ActivityFlags.NewTask) != 0 && (flags & ActivityFlags.ClearTask) != 0)
				while (stack.Count > 0) Remove(stack[stack.Count - 1]);
			else if ((flags & ActivityFlags.ClearTop) != 0)
			{
				var index = stack.FindLastIndex(a => a.GetType() == type);
				if (index >= 0)
				{
					while (stack.Count > index + 1) Remove(stack[stack.Count - 1]);
					if (singleTop) { NewIntent(stack[index], intent); return; }
					Remove(stack[index]);
				}
			}
			else if (singleTop && stack.Count > 0 && stack[stack.Count - 1].GetType() == type)
			{
				NewIntent(stack[stack.Count - 1], intent);
				return;
			}

			var previous = stack.LastOrDefault();
			if (previous != null && previous.State == ActivityState.Resumed) previous.PerformPause();
			var activity = (Activity)Activator.CreateInstance(type, true);
			activity.Attach(intent, caller, requestCode);
			lock (data) stack.Add(activity);
			activity.PerformCreate(null);
			if (!activity.IsFinishing) activity.PerformStart();
			if (!activity.IsFinishing) activity.PerformResume();
			if (previous != null && stack.Contains(previous) && previous.State != ActivityState.Stopped && previous.State != ActivityState.Destroyed)
			{
				previous.PerformStop();
				if (NoHistory(previous)) Remove(previous);
			}
		}

		static void NewIntent(Activity a, Intent intent)
		{
			var wasResumed = a.State == ActivityState.Resumed;
			if (wasResumed) a.PerformPause();
			a.PerformNewIntent(intent);
			Resume(a);
		}

		static void Resume(Activity a)
		{
			if (a.State == ActivityState.Stopped) a.PerformRestart();
			if (a.State == ActivityState.Created) a.PerformStart();
			if (a.State != ActivityState.Resumed) a.PerformResume();
		}

		// Takes an activity off the stack through the rest of its lifecycle (pause, stop, destroy).
		static void Remove(Activity a)
		{
			if (a.State == ActivityState.Resumed) a.PerformPause();
			lock (data) stack.Remove(a);
			if (a.State == ActivityState.Started || a.State == ActivityState.Paused) a.PerformStop();
			if (a.State != ActivityState.Destroyed) a.PerformDestroy();
			foreach (var d in Dialogs.Where(d => d.Context == a)) d.Dismiss();
		}

		internal static void Finish(Activity a) => Enqueue(() => DoFinish(a));

		static void DoFinish(Activity a)
		{
			if (!stack.Contains(a)) return;
			var wasTop = stack[stack.Count - 1] == a;
			if (a.State == ActivityState.Resumed) a.PerformPause();
			lock (data) stack.Remove(a);
			var next = stack.LastOrDefault();
			if (wasTop && next != null)
			{
				if (next.State == ActivityState.Stopped) next.PerformRestart();
				if (next.State == ActivityState.Created) next.PerformStart();
			}
			if (a.Caller != null && a.RequestCode >= 0 && stack.Contains(a.Caller)) a.Caller.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
			if (wasTop && next != null && next.State != ActivityState.Resumed) next.PerformResume();
			lock (data) stack.Add(a);
			Remove(a);
		}

		// Presses the back key: the top dialog gets it first, else the top activity (OnKeyDown/OnKeyUp, then OnBackPressed, which finishes by default).
		public static void Back()
		{
			var dialog = TopDialog;
			var target = (object)dialog ?? Top;
			Enqueue(() =>
			{
				var down = new KeyEvent(KeyEventActions.Down, Keycode.Back);
				var up = new KeyEvent(KeyEventActions.Up, Keycode.Back);
				if (target is Dialog d) { d.DispatchKeyEvent(down); d.DispatchKeyEvent(up); }
				else if (target is Activity a && stack.Contains(a)) { a.DispatchKeyEvent(down); a.DispatchKeyEvent(up); }
			});
		}

		// Presses the home key: the app goes to the background, its top activity pauses and stops (the stack stays).
		public static void Home() => Enqueue(() =>
		{
			var top = stack.LastOrDefault();
			if (top?.State == ActivityState.Resumed) top.PerformPause();
			if (top?.State == ActivityState.Paused) top.PerformStop();
		});

		// The process ends without callbacks, as Process.KillProcess does.
		internal static void KillProcess()
		{
			lock (data)
			{
				stack.Clear(); dialogs.Clear(); services.Clear(); receivers.Clear(); ops.Clear();
				lock (posted) posted.Clear();
				ProcessKilled = true;
			}
		}

		// ---- UI queue ----
		sealed class Posted { public long Due; public long Seq; public Action Action; public object Owner; }
		static readonly List<Posted> posted = new List<Posted>();
		static long seq;

		// Runs the action now on the UI thread, or queues it from another thread (RunPending runs it).
		public static void RunOnUiThread(Action action)
		{
			if (IsUiThread) action();
			else Post(action, 0, null);
		}

		internal static void Post(Action action, long delayMillis, object owner, bool queue = false)
		{
			if (delayMillis <= 0 && IsUiThread && !queue) { action(); return; }
			lock (posted)
			{
				posted.Add(new Posted { Due = Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000) + Math.Max(0, delayMillis), Seq = ++seq, Action = action, Owner = owner });
				Monitor.PulseAll(posted);
			}
		}

		// App code run by the host (steps, queued work, taps) sees the UI thread's synchronization context, as on Android:
		// an await in it continues on the UI queue.
		sealed class UiContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => ActivityHost.Post(() => d(state), 0, this, true);
			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsUiThread) { d(state); return; }
				using (var done = new ManualResetEventSlim())
				{
					ActivityHost.Post(() => { try { d(state); } finally { done.Set(); } }, 0, this, true);
					done.Wait();
				}
			}
			public override SynchronizationContext CreateCopy() => this;
		}
		static readonly UiContext uiContext = new UiContext();

		internal static void InUiContext(Action action)
		{
			var old = SynchronizationContext.Current;
			if (UiThread == null || old == uiContext || !IsUiThread) { action(); return; }
			SynchronizationContext.SetSynchronizationContext(uiContext);
			try { action(); }
			finally { SynchronizationContext.SetSynchronizationContext(old); }
		}

		internal static void RemovePosted(object owner, Action action)
		{
			lock (posted) posted.RemoveAll(p => p.Owner == owner && (action == null || p.Action.Equals(action)));
		}

		public static int PendingCount { get { lock (posted) return posted.Count; } }

		// Runs queued UI work that is due (with includeDelayed, also everything delayed that is queued now); returns how many ran.
		public static int RunPending(bool includeDelayed = false)
		{
			if (!IsUiThread) return 0;
			var ran = 0;
			var limit = includeDelayed ? long.MaxValue : 0;
			lock (posted) if (includeDelayed) limit = posted.Count == 0 ? 0 : posted.Max(p => p.Seq);
			for (var guard = 0; guard < 10000; guard++)
			{
				Posted next;
				lock (posted)
				{
					var now = Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000);
					next = posted.Where(p => p.Due <= now || p.Seq <= limit).OrderBy(p => p.Seq <= limit ? p.Due : long.MinValue).ThenBy(p => p.Seq).FirstOrDefault();
					if (next == null) break;
					posted.Remove(next);
				}
				ran++;
				lock (step) InUiContext(next.Action);
			}
			return ran;
		}

		// Runs queued UI work until the condition holds or the time is up (for hosts and tests waiting on background work).
		public static bool WaitFor(Func<bool> condition, int timeoutMillis = 10000)
		{
			var sw = Stopwatch.StartNew();
			while (true)
			{
				RunPending();
				if (condition()) return true;
				if (sw.ElapsedMilliseconds > timeoutMillis) return false;
				lock (posted) if (posted.Count == 0 || posted.All(p => p.Due > Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000))) Monitor.Wait(posted, 10);
			}
		}

		// ---- dialogs and toasts ----
		static readonly List<Dialog> dialogs = new List<Dialog>();
		public static IReadOnlyList<Dialog> Dialogs { get { lock (data) return dialogs.ToList(); } }
		public static Dialog TopDialog { get { lock (data) return dialogs.LastOrDefault(); } }
		internal static void AddDialog(Dialog d) { lock (data) if (!dialogs.Contains(d)) dialogs.Add(d); }
		internal static void RemoveDialog(Dialog d) { lock (data) dialogs.Remove(d); }

		static readonly List<string> toasts = new List<string>();
		public static IReadOnlyList<string> Toasts { get { lock (data) return toasts.ToList(); } }
		public static string LastToast { get { lock (data) return toasts.LastOrDefault(); } }
		internal static void AddToast(string text) { lock (data) toasts.Add(text); }

		// ---- system services ----
		static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();
		// Makers of the system services by Context.XxxService name; a host may replace one.
		public static readonly Dictionary<string, Func<Context, Java.Lang.Object>> ServiceFactories = new Dictionary<string, Func<Context, Java.Lang.Object>>
		{
			[Context.AlarmService] = c => new AlarmManager(),
			[Context.NotificationService] = c => new NotificationManager(),
			[Context.ActivityService] = c => new ActivityManager(),
			[Context.PowerService] = c => new PowerManager(),
			[Context.DownloadService] = c => new DownloadManager(),
			[Context.KeyguardService] = c => new KeyguardManager(),
			[Context.VibratorService] = c => new Vibrator(),
			[Context.WindowService] = c => new WindowManagerImpl(),
			[Context.InputMethodService] = c => new Views.InputMethods.InputMethodManager(),
		};

		internal static Java.Lang.Object GetSystemService(Context context, string name)
		{
			if (name == Context.LayoutInflaterService) return LayoutInflater.From(context);
			lock (data)
			{
				if (systemServices.TryGetValue(name, out var s)) return s;
				if (!ServiceFactories.TryGetValue(name, out var make)) return null;
				return systemServices[name] = make(context);
			}
		}

		// ---- services ----
		static readonly List<Service> services = new List<Service>();
		static int startId;
		public static IReadOnlyList<Service> Services { get { lock (data) return services.ToList(); } }

		internal static ComponentName StartService(Context from, Intent intent)
		{
			var type = intent.Component?.ResolveType();
			if (type == null || !typeof(Service).IsAssignableFrom(type))
			{
				lock (data) externalIntents.Add(new ExternalStart { From = from, Intent = intent, RequestCode = -1 });
				return null;
			}
			Enqueue(() =>
			{
				var service = Services.FirstOrDefault(s => s.GetType() == type);
				if (service == null)
				{
					service = (Service)Activator.CreateInstance(type, true);
					lock (data) services.Add(service);
					service.OnCreate();
				}
				service.OnStartCommand(intent, 0, ++startId);
			});
			return intent.Component;
		}

		internal static bool StopService(Intent intent)
		{
			var type = intent.Component?.ResolveType();
			var s = Services.FirstOrDefault(x => x.GetType() == type);
			if (s != null) StopService(s);
			return s != null;
		}

		internal static void StopService(Service s)
		{
			lock (data) if (!services.Remove(s)) return;
			s.OnDestroy();
		}

		// ---- broadcasts ----
		static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
		static readonly List<Intent> broadcasts = new List<Intent>();
		static ActivityHost() => DefaultSticky();
		// Every intent broadcast so far.
		public static IReadOnlyList<Intent> Broadcasts { get { lock (data) return broadcasts.ToList(); } }

		// Sticky broadcasts by action (the last one sent stays); the battery reports 80 of 100 until the host changes it.
		public static readonly Dictionary<string, Intent> StickyBroadcasts = new Dictionary<string, Intent>();
		static void DefaultSticky() => StickyBroadcasts[Intent.ActionBatteryChanged] = new Intent(Intent.ActionBatteryChanged).PutExtra("level", 80).PutExtra("scale", 100).PutExtra("plugged", 0);

		// Registers the receiver (none: only asks for the sticky intent) and returns the sticky intent its filter matches.
		internal static Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (data)
			{
				if (receiver != null) receivers.Add((receiver, filter));
				return StickyBroadcasts.Where(kv => filter.HasAction(kv.Key)).Select(kv => new Intent(kv.Value)).FirstOrDefault();
			}
		}
		internal static void SendStickyBroadcast(Context from, Intent intent) { lock (data) StickyBroadcasts[intent.Action] = new Intent(intent); SendBroadcast(from, intent); }
		internal static void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (data) if (receivers.RemoveAll(r => r.receiver == receiver) == 0) throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
		}

		// Delivers to the receiver class the intent names, else to registered receivers and manifest receivers ([IntentFilter]) for its action.
		internal static void SendBroadcast(Context from, Intent intent)
		{
			lock (data) broadcasts.Add(intent);
			Enqueue(() =>
			{
				var context = (Context)Application;
				var type = intent.Component?.ResolveType();
				if (type != null)
				{
					if (typeof(BroadcastReceiver).IsAssignableFrom(type)) ((BroadcastReceiver)Activator.CreateInstance(type, true)).OnReceive(context, intent);
					return;
				}
				if (intent.Action == null) return;
				List<(BroadcastReceiver receiver, IntentFilter filter)> registered;
				lock (data) registered = receivers.Where(r => r.filter.HasAction(intent.Action)).ToList();
				foreach (var r in registered) r.receiver.OnReceive(from ?? context, intent);
				foreach (var t in AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
					&& t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
					((BroadcastReceiver)Activator.CreateInstance(t, true)).OnReceive(context, intent);
			});
		}

		// ---- alarms ----
		public class Alarm
		{
			public AlarmType Type { get; internal set; }
			public long TriggerAtMillis { get; internal set; }
			public long IntervalMillis { get; internal set; }
			public PendingIntent Operation { get; internal set; }
			// Trigger time as wall-clock time (RTC alarms) or as time from now (elapsed-realtime alarms).
			public DateTimeOffset TriggerAt => Type == AlarmType.Rtc || Type == AlarmType.RtcWakeup
				? DateTimeOffset.FromUnixTimeMilliseconds(TriggerAtMillis) : DateTimeOffset.UtcNow.AddMilliseconds(TriggerAtMillis - SystemClock.ElapsedRealtime());
			public override string ToString() => Type + " at " + TriggerAt.ToLocalTime() + " -> " + Operation?.Intent;
		}
		static readonly List<Alarm> alarms = new List<Alarm>();
		public static IReadOnlyList<Alarm> Alarms { get { lock (data) return alarms.ToList(); } }

		internal static void SetAlarm(AlarmType type, long triggerAtMillis, long interval, PendingIntent operation)
		{
			lock (data)
			{
				alarms.RemoveAll(a => a.Operation == operation);
				alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, IntervalMillis = interval, Operation = operation });
			}
		}
		internal static void CancelAlarm(PendingIntent operation) { lock (data) alarms.RemoveAll(a => a.Operation == operation); }

		// Fires an alarm: its pending intent is sent (a broadcast reaches the receiver class it names). A repeating alarm moves on by its interval.
		public static void FireAlarm(Alarm alarm)
		{
			lock (data)
			{
				if (alarm.IntervalMillis > 0) alarm.TriggerAtMillis += alarm.IntervalMillis;
				else alarms.Remove(alarm);
			}
			if (!alarm.Operation.IsCanceled) alarm.Operation.Send();
		}

		// Fires every alarm due at the given time (now by default); returns how many fired.
		public static int FireDueAlarms(DateTimeOffset? at = null)
		{
			var now = at ?? DateTimeOffset.UtcNow;
			var due = Alarms.Where(a => a.TriggerAt <= now).OrderBy(a => a.TriggerAt).ToList();
			foreach (var a in due) FireAlarm(a);
			return due.Count;
		}

		// ---- notifications ----
		static readonly SortedDictionary<int, Notification> notifications = new SortedDictionary<int, Notification>();
		public static IReadOnlyDictionary<int, Notification> Notifications { get { lock (data) return new Dictionary<int, Notification>(notifications); } }
		internal static void Notify(int id, Notification n) { lock (data) notifications[id] = n; }
		internal static void CancelNotification(int? id) { lock (data) { if (id == null) notifications.Clear(); else notifications.Remove(id.Value); } }

		// Taps a notification: its content intent is sent, and an auto-cancel notification goes away.
		public static void TapNotification(int id)
		{
			Notification n;
			lock (data) if (!notifications.TryGetValue(id, out n)) throw new ArgumentException("No notification " + id);
			if ((n.Flags & NotificationFlags.AutoCancel) != 0) CancelNotification(id);
			n.ContentIntent?.Send();
		}

		// ---- downloads ----
		static readonly List<DownloadManager.Request> downloads = new List<DownloadManager.Request>();
		public static IReadOnlyList<DownloadManager.Request> Downloads { get { lock (data) return downloads.ToList(); } }
		internal static long AddDownload(DownloadManager.Request r) { lock (data) { downloads.Add(r); return downloads.Count; } }
	}
}
