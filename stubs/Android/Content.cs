// Stand-in for Mono.Android (Android.Content): contexts, intents, receivers and file-backed shared preferences, run in-process by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	/// <summary>
	/// Provides in-process versions of Android's context, intent, broadcast receiver, component
	/// name, content resolver and shared preference types, routing most context calls to
	/// ActivityHost. Shared preferences live in one XML file per name under
	/// ActivityHost.PreferencesFolder and are shared per path, so a commit is seen at once by every
	/// reader of that name.
	/// </summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity", AlarmService = "alarm", ConnectivityService = "connectivity",
			InputMethodService = "input_method", LayoutInflaterService = "layout_inflater", NotificationService = "notification",
			PowerService = "power", TelephonyService = "phone", WifiService = "wifi", DownloadService = "download", VibratorService = "vibrator",
			AudioService = "audio", WindowService = "window", KeyguardService = "keyguard", BluetoothService = "bluetooth", LocationService = "location";

		protected Context() { }
		protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public virtual Res.Resources Resources => Res.Resources.Instance;
		public virtual Res.AssetManager Assets => Res.AssetManager.Instance;
		public virtual string PackageName => ActivityHost.PackageName;
		public virtual PM.PackageManager PackageManager => PM.PackageManager.Instance;
		public virtual Java.IO.File CacheDir => ActivityHost.Folder("cache");
		public virtual Java.IO.File FilesDir => ActivityHost.Folder("files");
		public virtual Java.IO.File GetExternalFilesDir(string type) => ActivityHost.Folder("external/files" + (type == null ? "" : "/" + type));
		public virtual Java.IO.File ExternalCacheDir => ActivityHost.Folder("external/cache");
		public virtual Context ApplicationContext => ActivityHost.Application;
		public virtual ContentResolver ContentResolver => ContentResolver.Instance;

		public virtual Java.Lang.Object GetSystemService(string name) => ActivityHost.GetSystemService(this, name);
		/// <summary>
		/// The mode argument is ignored in this stub, so every mode opens the same shared instance.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
		public virtual void StartActivity(Intent intent) => ActivityHost.StartActivity(this, intent, -1);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));
		public virtual ComponentName StartService(Intent service) => ActivityHost.StartService(this, service);
		public virtual bool StopService(Intent service) => ActivityHost.StopService(service);
		public virtual void SetTheme(int resid) { Theme = resid; }
		public int Theme { get; private set; }
		public virtual void SendBroadcast(Intent intent) => ActivityHost.SendBroadcast(this, intent);
		public virtual void SendStickyBroadcast(Intent intent) => ActivityHost.SendStickyBroadcast(this, intent);
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => ActivityHost.RegisterReceiver(receiver, filter);
		public virtual void UnregisterReceiver(BroadcastReceiver receiver) => ActivityHost.UnregisterReceiver(receiver);
		/// <summary>
		/// Every permission reads as granted in this stub, unlike Android, which reports Denied for
		/// permissions the app has not been granted.
		/// </summary>
		public virtual PM.Permission CheckSelfPermission(string permission) => PM.Permission.Granted;
		public string GetString(int resId) => Resources.GetString(resId);
		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
		public Res.TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs) => new Res.TypedArray(set, attrs);
		/// <summary>
		/// defStyleAttr and defStyleRes are ignored in this stub, unlike Android, which falls back
		/// to those default styles.
		/// </summary>
		public Res.TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new Res.TypedArray(set, attrs);
		public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
			=> new FileStream(Path.Combine(FilesDir.Path, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
		public virtual Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(FilesDir.Path, name));
		public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(ActivityHost.Folder("databases").Path, name));
	}

	public class ContextWrapper : Context
	{
		Context baseContext;
		public ContextWrapper() { }
		public ContextWrapper(Context @base) { baseContext = @base; }
		protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		/// <summary>
		/// This stub gives the wrapper itself when no base context is set, unlike Android, which
		/// gives null.
		/// </summary>
		public virtual Context BaseContext => baseContext ?? this;
		protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x8000,
		ReorderToFront = 0x20000, NoAnimation = 0x10000, ClearWhenTaskReset = 0x80000, ExcludeFromRecents = 0x800000, GrantReadUriPermission = 1
	}
	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW", ActionMain = "android.intent.action.MAIN", ActionSend = "android.intent.action.SEND",
			ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED", ActionUninstallPackage = "android.intent.action.UNINSTALL_PACKAGE",
			ActionBootCompleted = "android.intent.action.BOOT_COMPLETED", ActionGetContent = "android.intent.action.GET_CONTENT", ActionDial = "android.intent.action.DIAL",
			ActionCall = "android.intent.action.CALL", ActionPick = "android.intent.action.PICK", ActionChooser = "android.intent.action.CHOOSER",
			CategoryLauncher = "android.intent.category.LAUNCHER", CategoryDefault = "android.intent.category.DEFAULT", CategoryOpenable = "android.intent.category.OPENABLE",
			ExtraReturnResult = "android.intent.extra.RETURN_RESULT", ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT",
			ExtraEmail = "android.intent.extra.EMAIL", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";

		readonly List<string> categories = new List<string>();
		Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
		public Intent(Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Package = o.Package; Component = o.Component;
			categories.AddRange(o.categories);
			if (o.extras != null) extras = new Bundle(o.extras);
		}

		public virtual string Action { get; private set; }
		public virtual Net.Uri Data { get; private set; }
		public virtual string DataString => Data?.ToString();
		public virtual string Type { get; private set; }
		public virtual ActivityFlags Flags { get; private set; }
		public virtual string Package { get; private set; }
		public virtual ComponentName Component { get; private set; }
		/// <summary>
		/// This stub gives an empty collection when no category was added, unlike Android, which
		/// gives null.
		/// </summary>
		public virtual ICollection<string> Categories => categories;
		public virtual Bundle Extras => extras == null ? null : new Bundle(extras);
		Bundle E => extras ?? (extras = new Bundle());

		public virtual Intent SetAction(string action) { Action = action; return this; }
		public virtual Intent SetData(Net.Uri data) { Data = data; return this; }
		public virtual Intent SetType(string type) { Type = type; return this; }
		public virtual Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
		public virtual Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public virtual Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public virtual Intent AddCategory(string category) { categories.Add(category); return this; }
		public virtual Intent SetPackage(string packageName) { Package = packageName; return this; }
		public virtual Intent SetComponent(ComponentName component) { Component = component; return this; }
		public virtual Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }

		public virtual Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
		public virtual Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
		public virtual Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
		public virtual Intent PutExtra(string name, long value) { E.PutLong(name, value); return this; }
		public virtual Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
		public virtual Intent PutExtra(string name, float value) { E.PutFloat(name, value); return this; }
		public virtual Intent PutExtra(string name, string[] value) { E.PutStringArray(name, value); return this; }
		public virtual Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
		public virtual Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
		public virtual Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
		public virtual Intent PutExtras(Intent src) { if (src.extras != null) E.PutAll(src.extras); return this; }
		public virtual void RemoveExtra(string name) { extras?.Remove(name); }
		public virtual bool HasExtra(string name) => extras != null && extras.ContainsKey(name);

		public virtual string GetStringExtra(string name) => extras?.GetString(name);
		public virtual string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
		public virtual bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
		public virtual int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
		public virtual long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
		public virtual double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
		public virtual Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
		public virtual Java.Lang.Object GetParcelableExtra(string name) => extras?.GetParcelable(name) as Java.Lang.Object;

		public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

		// Android's filterEquals: action, data, type, package, component and categories (extras do not count).
		public virtual bool FilterEquals(Intent other)
			=> other != null && other.Action == Action && Equals(other.Data?.ToString(), Data?.ToString()) && other.Type == Type && other.Package == Package
				&& other.Component?.ClassName == Component?.ClassName && other.categories.OrderBy(c => c).SequenceEqual(categories.OrderBy(c => c));

		public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (Type != null ? "typ=" + Type + " " : "") + (Component != null ? "cmp=" + Component.ClassName + " " : "") + "}";
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) { actions.Add(action); }
		public void AddAction(string action) { actions.Add(action); }
		/// <summary>
		/// Categories are dropped in this stub, unlike Android, which records them on the filter.
		/// </summary>
		public void AddCategory(string category) { }
		public int CountActions() => actions.Count;
		public string GetAction(int index) => actions[index];
		public bool HasAction(string action) => actions.Contains(action);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver() { }
		protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public abstract void OnReceive(Context context, Intent intent);
		/// <summary>
		/// No broadcast is ever ordered in this stub, so this is always false and AbortBroadcast
		/// has no effect, unlike Android, where an ordered broadcast can be aborted.
		/// </summary>
		public bool IsOrderedBroadcast => false;
		public void AbortBroadcast() { }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(Context pkg, string cls) : this(pkg?.PackageName, cls) { }
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName ?? ActivityHost.PackageName, cls.FullName) { ComponentType = cls; }
		public string PackageName { get; }
		public string ClassName { get; }
		/// <summary>
		/// This stub gives the full class name, unlike Android, which removes the package prefix
		/// when the class name starts with it.
		/// </summary>
		public string ShortClassName => ClassName;
		// The .NET type the component names, when it can be found.
		public Type ComponentType { get; private set; }
		public Type ResolveType() => ComponentType ?? (ComponentType = ActivityHost.FindType(ClassName));
		public string FlattenToString() => PackageName + "/" + ClassName;
	}

	public interface ISharedPreferences : IJavaObject
	{
		ISharedPreferencesEditor Edit();
		IDictionary<string, object> All { get; }
		bool Contains(string key);
		bool GetBoolean(string key, bool defValue);
		float GetFloat(string key, float defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		string GetString(string key, string defValue);
		ICollection<string> GetStringSet(string key, ICollection<string> defValues);
	}
	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
		ISharedPreferencesEditor Remove(string key);
	}

	// Preferences kept as Android keeps them: one XML file per name (<map><string name=..>..</string><int name=.. value=../>..</map>),
	// in ActivityHost.PreferencesFolder. Instances are shared per name so every reader sees commits at once.
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static SharedPreferences Open(string name)
		{
			var path = Path.Combine(ActivityHost.PreferencesFolder, name + ".xml");
			lock (open)
			{
				if (!open.TryGetValue(path, out var p)) open[path] = p = new SharedPreferences(path);
				return p;
			}
		}
		internal static void ForgetAll() { lock (open) open.Clear(); }

		SharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path)) return;
			foreach (var e in XDocument.Load(path).Root.Elements())
			{
				var key = (string)e.Attribute("name");
				var v = (string)e.Attribute("value");
				switch (e.Name.LocalName)
				{
					case "string": values[key] = e.Value; break;
					case "int": values[key] = int.Parse(v); break;
					case "long": values[key] = long.Parse(v); break;
					case "float": values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
					case "boolean": values[key] = bool.Parse(v); break;
					case "set": values[key] = e.Elements().Select(x => x.Value).ToList(); break;
				}
			}
		}

		void Save()
		{
			var root = new XElement("map");
			foreach (var kv in values)
			{
				var name = new XAttribute("name", kv.Key);
				switch (kv.Value)
				{
					case string s: root.Add(new XElement("string", name, s)); break;
					case int i: root.Add(new XElement("int", name, new XAttribute("value", i))); break;
					case long l: root.Add(new XElement("long", name, new XAttribute("value", l))); break;
					case float f: root.Add(new XElement("float", name, new XAttribute("value", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)))); break;
					case bool b: root.Add(new XElement("boolean", name, new XAttribute("value", b ? "true" : "false"))); break;
					case ICollection<string> set: root.Add(new XElement("set", name, set.Select(x => new XElement("string", x)))); break;
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			new XDocument(root).Save(path);
		}

		T Get<T>(string key, T def) { lock (values) return values.TryGetValue(key, out var v) ? (T)v : def; }
		public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
		public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
		public float GetFloat(string key, float defValue) => Get(key, defValue);
		public int GetInt(string key, int defValue) => Get(key, defValue);
		public long GetLong(string key, long defValue) => Get(key, defValue);
		public string GetString(string key, string defValue) => Get(key, defValue);
		public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get(key, defValues);
		public ISharedPreferencesEditor Edit() => new Editor(this);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences owner;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			bool clear;
			public Editor(SharedPreferences owner) { this.owner = owner; }
			// one editor may be shared by threads, as Android's editor is synchronised
			ISharedPreferencesEditor Put(string key, object value) { lock (owner.values) changes[key] = value; return this; }
			public ISharedPreferencesEditor Clear() { lock (owner.values) clear = true; return this; }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
			public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
			public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
			public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new List<string>(values));
			public ISharedPreferencesEditor Remove(string key) => Put(key, null);
			/// <summary>
			/// This stub writes to disk at once on the calling thread, unlike Android, where Apply
			/// writes in the background.
			/// </summary>
			public void Apply() => Commit();
			public bool Commit()
			{
				lock (owner.values)
				{
					if (clear) owner.values.Clear();
					foreach (var kv in changes)
						if (kv.Value == null) owner.values.Remove(kv.Key); else owner.values[kv.Key] = kv.Value;
					changes.Clear();
					clear = false;
					owner.Save();
				}
				return true;
			}
		}
	}

	public interface IDialogInterface : IJavaObject { void Cancel(); void Dismiss(); }
	public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick(IDialogInterface dialog, int which); }
	public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel(IDialogInterface dialog); }
	public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(IDialogInterface dialog); }
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();
		/// <summary>
		/// The URI's path is opened as a local file in this stub, unlike Android, which resolves
		/// content URIs through their provider.
		/// </summary>
		public virtual Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);
		public virtual Stream OpenOutputStream(Net.Uri uri) => File.Create(uri.Path);
		/// <summary>
		/// Always null in this stub, unlike Android, which asks the URI's provider for its MIME
		/// type.
		/// </summary>
		public virtual string GetType(Net.Uri uri) => null;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; } public bool Exported { get; set; } public string Label { get; set; } public string Name { get; set; }
		public string Permission { get; set; } public string Process { get; set; } public string Icon { get; set; }
	}
}
