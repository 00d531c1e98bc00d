// Stand-in for Mono.Android (Android.App): activities, application, services, pending intents, alarms and notifications, driven by ActivityHost.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
	internal enum ActivityState { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

	public class Activity : ContextThemeWrapper
	{
		internal ActivityState State;
		internal Activity Caller;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal Bundle SavedState;
		Window window;
		LayoutInflater inflater;
		bool backTracking;
		string title;

		public Activity() { }
		protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		// The title starts as the activity's label, as Android sets it.
		internal void Attach(Intent intent, Activity caller, int requestCode)
		{
			Intent = intent; Caller = caller; RequestCode = requestCode;
			title = Content.Res.Resources.ResolveText(((ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)))?.Label);
		}
		/// <summary>
		/// OnPostCreate runs straight after OnCreate and before OnStart here, while Android calls
		/// it after onStart and onRestoreInstanceState; an activity that finishes inside OnCreate
		/// never gets it.
		/// </summary>
		internal void PerformCreate(Bundle state) { State = ActivityState.Created; OnCreate(state); if (!IsFinishing) OnPostCreate(state); }
		internal void PerformStart() { State = ActivityState.Started; OnStart(); }
		internal void PerformRestart() { OnRestart(); PerformStart(); }
		internal void PerformResume() { State = ActivityState.Resumed; OnResume(); OnPostResume(); Window.DecorView.LayoutIn(Window.WindowManager.DefaultDisplay.Width, Window.WindowManager.DefaultDisplay.Height); Window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout(); Window.DecorView.DrawShown(new Graphics.Canvas()); }
		internal void PerformPause() { State = ActivityState.Paused; OnPause(); }
		internal void PerformStop() { if (!IsFinishing) { SavedState = new Bundle(); OnSaveInstanceState(SavedState); } State = ActivityState.Stopped; OnStop(); }
		internal void PerformDestroy() { State = ActivityState.Destroyed; IsDestroyed = true; OnDestroy(); }
		internal void PerformNewIntent(Intent intent) { OnNewIntent(intent); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
		internal void PerformRequestPermissionsResult(int requestCode, string[] permissions) { OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Content.PM.Permission.Granted).ToArray()); }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPostResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		/// <summary>
		/// None of the Perform steps here calls this, while Android calls it after onStart when
		/// there is saved state.
		/// </summary>
		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Content.PM.Permission[] grantResults) { }
		public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnAttachedToWindow() { }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual void OnUserInteraction() { }

		// Back is tracked from key down to key up as Android does; OnBackPressed runs on the up.
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back) { backTracking = true; return true; } return false; }
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back && backTracking) { backTracking = false; OnBackPressed(); return true; } return false; }
		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			OnUserInteraction();
			// Keys go straight to OnKeyDown and OnKeyUp; Android first offers them to the window's
			// focused view, and any other action, such as Multiple, returns false here.
			return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : e.Action == KeyEventActions.Up && OnKeyUp(e.KeyCode, e);
		}
		public virtual bool OnTouchEvent(MotionEvent e) => false;
		/// <summary>
		/// Touches go straight to OnTouchEvent here; Android's dispatch first offers them to the
		/// window's views.
		/// </summary>
		public virtual bool DispatchTouchEvent(MotionEvent ev) { OnUserInteraction(); return OnTouchEvent(ev); }

		public virtual Window Window => window ?? (window = new Window(this));
		public virtual IWindowManager WindowManager => Window.WindowManager;
		public virtual LayoutInflater LayoutInflater => inflater ?? (inflater = LayoutInflater.From(this));
		public virtual View CurrentFocus => Window.CurrentFocus;
		public virtual Intent Intent { get; set; }
		public virtual Application Application => ActivityHost.Application;
		public virtual Content.PM.ScreenOrientation RequestedOrientation { get; set; }
		public virtual string Title { get => title; set => title = value; }
		public virtual Java.Lang.ICharSequence TitleFormatted { get => title == null ? null : new Java.Lang.String(title); set => title = value?.ToString(); }
		public void SetTitle(int titleId) { Title = GetString(titleId); }
		public virtual bool IsFinishing { get; private set; }
		public virtual bool IsDestroyed { get; private set; }
		/// <summary>
		/// Always false here; Android reports true while the activity is being destroyed to be
		/// recreated for a configuration change.
		/// </summary>
		public virtual bool IsChangingConfigurations => false;
		public virtual Activity Parent => null;
		public virtual ComponentName CallingActivity => Caller == null ? null : new ComponentName(this, Caller.GetType());
		public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager());
		FragmentManager fragmentManager;

		public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
		public virtual void SetContentView(View view) => Window.SetContentView(view);
		public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.SetContentView(view); }
		public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.AddContentView(view); }
		public virtual View FindViewById(int id) => Window.FindViewById(id);
		public virtual T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

		public virtual void Finish() { IsFinishing = true; ActivityHost.Finish(this); }
		/// <summary>
		/// Finishes every activity the host lists, not only this one and those below it in its task
		/// with the same affinity, as Android does.
		/// </summary>
		public virtual void FinishAffinity() { foreach (var a in ActivityHost.Activities) a.Finish(); }
		public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityHost.StartActivity(this, intent, requestCode);
		public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
		public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public void RunOnUiThread(Action action) => ActivityHost.RunOnUiThread(action);
		public void RunOnUiThread(Java.Lang.IRunnable action) => ActivityHost.RunOnUiThread(action.Run);
		// Every permission is granted; the answer comes once the current host step is done, as Android answers later.
		public void RequestPermissions(string[] permissions, int requestCode) => ActivityHost.Enqueue(() => { if (!IsDestroyed) PerformRequestPermissionsResult(requestCode, permissions); });
		/// <summary>
		/// Always false; Android answers true after the user has denied the permission without
		/// asking not to be asked again.
		/// </summary>
		public bool ShouldShowRequestPermissionRationale(string permission) => false;
		public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }
		public virtual bool MoveTaskToBack(bool nonRoot) => true;
		public virtual void InvalidateOptionsMenu() { }
		/// <summary>
		/// Does nothing here; Android destroys the activity and creates a new instance.
		/// </summary>
		public virtual void Recreate() { }
		/// <summary>
		/// Always null, as if the theme had no action bar.
		/// </summary>
		public virtual ActionBar ActionBar => null;
	}

	/// <summary>
	/// Hide and Show do nothing here, and Title is only stored.
	/// </summary>
	public class ActionBar : Java.Lang.Object { public virtual void Hide() { } public virtual void Show() { } public virtual string Title { get; set; } }

	public class ActivityGroup : Activity { public ActivityGroup() { } public LocalActivityManager LocalActivityManager { get; } = new LocalActivityManager(); }
	public class LocalActivityManager : Java.Lang.Object { }
	public class TabActivity : ActivityGroup { public TabActivity() { } public Widget.TabHost TabHost => FindViewById<Widget.TabHost>(Android.Resource.Id.TabHost); }

	public class Application : ContextWrapper
	{
		public Application() { }
		protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual void OnCreate() { }
		public virtual void OnTerminate() { }
		public virtual void OnLowMemory() { }
		public static Context Context => ActivityHost.Application;
	}

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public abstract class Service : ContextWrapper
	{
		protected Service() { }
		protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual void OnCreate() { }
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public virtual IBinder OnBind(Intent intent) => null;
		public virtual void OnDestroy() { }
		public virtual void StopSelf() => ActivityHost.StopService(this);
		/// <summary>
		/// The start id is ignored, so the service stops at once; Android stops it only when the id
		/// is that of the latest start.
		/// </summary>
		public virtual void StopSelf(int startId) => StopSelf();
		/// <summary>
		/// Does nothing here: no notification is posted and the service is not made a foreground
		/// one.
		/// </summary>
		public virtual void StartForeground(int id, Notification notification) { }
		public virtual void StopForeground(bool removeNotification) { }
		public virtual Application Application => ActivityHost.Application;
	}

	// The intent is handled at once on the caller's thread (Android uses a worker thread), then the service stops.
	public abstract class IntentService : Service
	{
		protected IntentService() { }
		protected IntentService(string name) { Name = name; }
		public string Name { get; }
		protected abstract void OnHandleIntent(Intent intent);
		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			OnHandleIntent(intent);
			StopSelf(startId);
			return StartCommandResult.NotSticky;
		}
	}

	[Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

	// Equal pending intents (same kind, request code and intent filter) are one object, as on Android; Send delivers in-process.
	public sealed class PendingIntent : Java.Lang.Object
	{
		internal enum Kind { Activity, Broadcast, Service }
		static readonly List<PendingIntent> live = new List<PendingIntent>();
		readonly Kind kind;
		readonly Context context;
		PendingIntentFlags flags;

		PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags) { this.kind = kind; this.context = context; RequestCode = requestCode; Intent = intent; this.flags = flags; }
		public int RequestCode { get; }
		public Intent Intent { get; private set; }
		public bool IsCanceled { get; private set; }
		public bool IsBroadcast => kind == Kind.Broadcast;
		public bool IsActivity => kind == Kind.Activity;
		public string CreatorPackage => ActivityHost.PackageName;

		static PendingIntent Get(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			lock (live)
			{
				var existing = live.FirstOrDefault(p => p.kind == kind && p.RequestCode == requestCode && p.Intent.FilterEquals(intent));
				if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0) { existing.Cancel(); existing = null; }
				if (existing != null)
				{
					if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.Intent = new Intent(intent);
					return existing;
				}
				if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
				var p2 = new PendingIntent(kind, context, requestCode, new Intent(intent), flags);
				live.Add(p2);
				return p2;
			}
		}
		internal static void ForgetAll() { lock (live) live.Clear(); }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Activity, context, requestCode, intent, flags);
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Broadcast, context, requestCode, intent, flags);
		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Service, context, requestCode, intent, flags);

		public void Cancel() { lock (live) { live.Remove(this); IsCanceled = true; } }

		public class CanceledException : Android.Util.AndroidException { public CanceledException() : base("PendingIntent was canceled") { } }

		public void Send()
		{
			if (IsCanceled) throw new CanceledException();
			if ((flags & PendingIntentFlags.OneShot) != 0) Cancel();
			var ctx = context ?? ActivityHost.Application;
			switch (kind)
			{
				case Kind.Activity: ActivityHost.StartActivity(ctx, new Intent(Intent).AddFlags(ActivityFlags.NewTask), -1); break;
				case Kind.Broadcast: ActivityHost.SendBroadcast(ctx, new Intent(Intent)); break;
				case Kind.Service: ActivityHost.StartService(ctx, new Intent(Intent)); break;
			}
		}
	}

	public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

	// Alarms are kept in ActivityHost.Alarms until the host fires them.
	public class AlarmManager : Java.Lang.Object
	{
		public const long IntervalFifteenMinutes = 900000, IntervalHalfHour = 1800000, IntervalHour = 3600000, IntervalHalfDay = 43200000, IntervalDay = 86400000;
		public virtual void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => ActivityHost.SetAlarm(type, triggerAtMillis, 0, operation);
		/// <summary>
		/// The exact and idle variants all act as Set, which hands the alarm to the host, with none
		/// of Android's difference between inexact and exact timing.
		/// </summary>
		public virtual void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
		public virtual void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
		public virtual void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
		public virtual void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => ActivityHost.SetAlarm(type, triggerAtMillis, intervalMillis, operation);
		/// <summary>
		/// Inexact repeating is the same as SetRepeating here.
		/// </summary>
		public virtual void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => SetRepeating(type, triggerAtMillis, intervalMillis, operation);
		public virtual void Cancel(PendingIntent operation) => ActivityHost.CancelAlarm(operation);
	}

	// Posted notifications are kept in ActivityHost.Notifications by id.
	public class NotificationManager : Java.Lang.Object
	{
		public virtual void Notify(int id, Notification notification) => ActivityHost.Notify(id, notification);
		/// <summary>
		/// The tag is dropped, so notifications are keyed by id alone; on Android the same id under
		/// another tag is a separate notification.
		/// </summary>
		public virtual void Notify(string tag, int id, Notification notification) => ActivityHost.Notify(id, notification);
		public virtual void Cancel(int id) => ActivityHost.CancelNotification(id);
		public virtual void Cancel(string tag, int id) => Cancel(id);
		public virtual void CancelAll() => ActivityHost.CancelNotification(null);
	}

	[Flags] public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64, HighPriority = 128 }
	[Flags] public enum NotificationDefaults { All = -1, Sound = 1, Vibrate = 2, Lights = 4 }
	public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }

	public class Notification : Java.Lang.Object
	{
		public Notification() { }
		public Notification(int icon, string tickerText, long when) { Icon = icon; TickerText = tickerText; When = when; }
		public NotificationFlags Flags { get; set; }
		public NotificationDefaults Defaults { get; set; }
		public Net.Uri Sound { get; set; }
		public long[] Vibrate { get; set; }
		public int Icon { get; set; }
		public long When { get; set; }
		public string TickerText { get; set; }
		public PendingIntent ContentIntent { get; set; }
		public PendingIntent DeleteIntent { get; set; }
		public int Priority { get; set; }
		public int Number { get; set; }
		public Bundle Extras { get; } = new Bundle();
		public string ContentTitle => Extras.GetString("android.title");
		public string ContentText => Extras.GetString("android.text");

		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new Notification { When = Java.Lang.JavaSystem.CurrentTimeMillis() };
			public Builder(Context context) { }
			public virtual Builder SetContentTitle(string title) { n.Extras.PutString("android.title", title); return this; }
			public virtual Builder SetContentText(string text) { n.Extras.PutString("android.text", text); return this; }
			public virtual Builder SetTicker(string tickerText) { n.TickerText = tickerText; return this; }
			public virtual Builder SetSmallIcon(int icon) { n.Icon = icon; return this; }
			/// <summary>
			/// The bitmap is ignored and not kept on the notification.
			/// </summary>
			public virtual Builder SetLargeIcon(Graphics.Bitmap icon) => this;
			public virtual Builder SetAutoCancel(bool autoCancel) { n.Flags = autoCancel ? n.Flags | NotificationFlags.AutoCancel : n.Flags & ~NotificationFlags.AutoCancel; return this; }
			public virtual Builder SetOngoing(bool ongoing) { n.Flags = ongoing ? n.Flags | NotificationFlags.OngoingEvent : n.Flags & ~NotificationFlags.OngoingEvent; return this; }
			public virtual Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
			public virtual Builder SetDeleteIntent(PendingIntent intent) { n.DeleteIntent = intent; return this; }
			public virtual Builder SetSound(Net.Uri sound) { n.Sound = sound; return this; }
			public virtual Builder SetDefaults(NotificationDefaults defaults) { n.Defaults = defaults; return this; }
			/// <summary>
			/// Only the ShowLights flag is set; the colour and the on and off times are not kept.
			/// </summary>
			public virtual Builder SetLights(int argb, int onMs, int offMs) { n.Flags |= NotificationFlags.ShowLights; return this; }
			public virtual Builder SetVibrate(long[] pattern) { n.Vibrate = pattern; return this; }
			public virtual Builder SetWhen(long when) { n.When = when; return this; }
			public virtual Builder SetPriority(int pri) { n.Priority = pri; return this; }
			public virtual Builder SetNumber(int number) { n.Number = number; return this; }
			/// <summary>
			/// The style is ignored, so big text never reaches the notification.
			/// </summary>
			public virtual Builder SetStyle(Style style) => this;
			public virtual Notification Build() => n;
			public virtual Notification Notification => n;
		}
		public abstract class Style : Java.Lang.Object { }
		/// <summary>
		/// Both calls ignore their text and only return the style.
		/// </summary>
		public class BigTextStyle : Style { public BigTextStyle BigText(string text) => this; public BigTextStyle SetBigContentTitle(string title) => this; }
	}

	public enum Importance { Foreground = 100, Visible = 200, Perceptible = 130, Service = 300, Background = 400, Empty = 500, Gone = 1000 }

	public class ActivityManager : Java.Lang.Object
	{
		// The app's own process: in the foreground while one of its activities is resumed.
		public virtual IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
		{
			new RunningAppProcessInfo { ProcessName = ActivityHost.PackageName, Pid = Process.MyPid(), Importance = ActivityHost.Top?.State == ActivityState.Resumed ? Importance.Foreground : Importance.Background }
		};
		public class RunningAppProcessInfo : Java.Lang.Object { public Importance Importance { get; set; } public string ProcessName { get; set; } public int Pid { get; set; } }
		// The app's services that the host holds started.
		public virtual IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
			ActivityHost.Services.Take(maxNum).Select(s => new RunningServiceInfo { Service = new Content.ComponentName(ActivityHost.PackageName, s.GetType().FullName) }).ToList();
		public class RunningServiceInfo : Java.Lang.Object { public Content.ComponentName Service { get; set; } }
		public class MemoryInfo : Java.Lang.Object { public long AvailMem { get; set; } = 1L << 30; public long TotalMem { get; set; } = 2L << 30; public bool LowMemory { get; set; } }
		/// <summary>
		/// Fills in nothing, so the info keeps its defaults of 1 GiB available, 2 GiB total and not
		/// low.
		/// </summary>
		public virtual void GetMemoryInfo(MemoryInfo outInfo) { }
		/// <summary>
		/// A fixed 256 MB class, whatever the device.
		/// </summary>
		public virtual int MemoryClass => 256;
	}

	public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2, VisibleNotifyOnlyCompletion = 3, VisibilityVisibleNotifyCompleted = 1 }

	// Downloads are recorded in ActivityHost.Downloads (nothing is fetched).
	public class DownloadManager : Java.Lang.Object
	{
		public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE", ExtraDownloadId = "extra_download_id";
		public virtual long Enqueue(Request request) => ActivityHost.AddDownload(request);
		public class Request : Java.Lang.Object
		{
			public Request(Net.Uri uri) { Uri = uri; }
			public Net.Uri Uri { get; }
			public string Title { get; private set; }
			public string Description { get; private set; }
			public string Destination { get; private set; }
			public string MimeType { get; private set; }
			public DownloadVisibility Visibility { get; private set; }
			public virtual void AllowScanningByMediaScanner() { }
			public virtual Request SetDescription(string description) { Description = description; return this; }
			public virtual Request SetTitle(string title) { Title = title; return this; }
			public virtual Request SetDestinationInExternalPublicDir(string dirType, string subPath) { Destination = System.IO.Path.Combine(dirType, subPath); return this; }
			public virtual Request SetNotificationVisibility(DownloadVisibility visibility) { Visibility = visibility; return this; }
			public virtual Request SetMimeType(string mimeType) { MimeType = mimeType; return this; }
			/// <summary>
			/// The header is dropped.
			/// </summary>
			public virtual Request AddRequestHeader(string header, string value) => this;
		}
	}

	public class KeyguardManager : Java.Lang.Object
	{
		/// <summary>
		/// The lock screen is never reported as shown or locked.
		/// </summary>
		public virtual bool InKeyguardRestrictedInputMode() => false;
		public virtual bool IsKeyguardLocked => false;
	}

	// Android.App fragments are only named by the code; the support library ones (Android.Support.V4.App) are the working ones.
	public class FragmentManager : Java.Lang.Object { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; } public bool MainLauncher { get; set; } public string Icon { get; set; } public string Theme { get; set; }
		public Content.PM.ConfigChanges ConfigurationChanges { get; set; } public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public bool NoHistory { get; set; } public Content.PM.LaunchMode LaunchMode { get; set; } public SoftInput WindowSoftInputMode { get; set; }
		public string Name { get; set; } public bool Exported { get; set; } public bool ExcludeFromRecents { get; set; } public bool AlwaysRetainTaskState { get; set; }
		public string TaskAffinity { get; set; } public bool FinishOnTaskLaunch { get; set; } public bool ClearTaskOnLaunch { get; set; } public Type ParentActivity { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { public bool Exported { get; set; } public string Name { get; set; } public string Permission { get; set; } public bool Enabled { get; set; } public string Process { get; set; } public string Label { get; set; } }
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
	public sealed class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } public string Theme { get; set; } public bool Debuggable { get; set; } public bool AllowBackup { get; set; } public bool LargeHeap { get; set; } public string Name { get; set; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; } public string DataScheme { get; set; } public string DataHost { get; set; } public string DataMimeType { get; set; }
		public string DataPath { get; set; } public string DataPathPrefix { get; set; } public int Priority { get; set; } public string Label { get; set; } public string Icon { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { Name = name; } public string Name { get; } public string Resource { get; set; } public string Value { get; set; } }
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class UsesPermissionAttribute : Attribute { public UsesPermissionAttribute() { } public UsesPermissionAttribute(string name) { Name = name; } public string Name { get; set; } }
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class PermissionAttribute : Attribute { public string Name { get; set; } public string Label { get; set; } }
}
