// Stand-in for Mono.Android (Android.OS): bundles, the main-thread handler/looper (run by ActivityHost's queue), build facts, power and storage folders.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
	public interface IParcelable : IJavaObject { }
	public interface IBinder : IJavaObject { }
	internal sealed class Binder : Java.Lang.Object, IBinder { }

	public class BaseBundle : Java.Lang.Object { }

	// Key/value extras; values are kept as .NET values.
	public sealed class Bundle : BaseBundle, IParcelable
	{
		readonly Dictionary<string, object> map = new Dictionary<string, object>();
		public Bundle() { }
		public Bundle(Bundle b) { if (b != null) PutAll(b); }

		T Get<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;
		public int Size() => map.Count;
		public bool IsEmpty => map.Count == 0;
		public bool ContainsKey(string key) => map.ContainsKey(key);
		public ICollection<string> KeySet() => map.Keys.ToList();
		public void Remove(string key) => map.Remove(key);
		public void Clear() => map.Clear();
		public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }
		/// <summary>
		/// A stored float comes back boxed as a double here, unlike Android, whose Bundle.get
		/// returns the Float that was put.
		/// </summary>
		public Java.Lang.Object Get(string key)
			=> map.TryGetValue(key, out var v) ? v switch { null => null, Java.Lang.Object o => o, string s => s, int i => i, long l => l, bool b => b, double d => d, float f => (double)f, string[] a => a, _ => new Java.Lang.ValueBox<object>(v) } : null;

		public void PutString(string key, string value) => map[key] = value;
		public void PutInt(string key, int value) => map[key] = value;
		public void PutLong(string key, long value) => map[key] = value;
		public void PutBoolean(string key, bool value) => map[key] = value;
		public void PutDouble(string key, double value) => map[key] = value;
		public void PutFloat(string key, float value) => map[key] = value;
		public void PutStringArray(string key, string[] value) => map[key] = value;
		public void PutStringArrayList(string key, IList<string> value) => map[key] = value;
		public void PutIntArray(string key, int[] value) => map[key] = value;
		public void PutBundle(string key, Bundle value) => map[key] = value;
		public void PutParcelable(string key, IParcelable value) => map[key] = value;
		public void PutSerializable(string key, Java.IO.ISerializable value) => map[key] = value;

		public string GetString(string key) => Get<string>(key, null);
		public string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public int GetInt(string key) => Get(key, 0);
		public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public long GetLong(string key) => Get(key, 0L);
		public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
		public bool GetBoolean(string key) => Get(key, false);
		public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
		public double GetDouble(string key) => Get(key, 0d);
		public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
		public float GetFloat(string key) => Get(key, 0f);
		public float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public string[] GetStringArray(string key) => Get<string[]>(key, null);
		public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
		public int[] GetIntArray(string key) => Get<int[]>(key, null);
		public Bundle GetBundle(string key) => Get<Bundle>(key, null);
		public IParcelable GetParcelable(string key) => Get<IParcelable>(key, null);
		public Java.IO.ISerializable GetSerializable(string key) => Get<Java.IO.ISerializable>(key, null);
		public override string ToString() => "Bundle[" + string.Join(", ", map.Select(kv => kv.Key + "=" + kv.Value)) + "]";
	}

	// The main looper is the host's UI queue (ActivityHost.RunPending drains it).
	public sealed class Looper : Java.Lang.Object
	{
		static readonly Looper main = new Looper();
		public static Looper MainLooper => main;
		public static Looper MyLooper() => ActivityHost.IsUiThread ? main : null;
		/// <summary>
		/// Prepare does nothing in this stub, so MyLooper stays null off the UI thread; Android
		/// gives the calling thread its own Looper and throws if it already has one.
		/// </summary>
		public static void Prepare() { }
		public Java.Lang.Thread Thread => null;
	}

	public class Handler : Java.Lang.Object
	{
		public Handler() { }
		/// <summary>
		/// The looper is ignored: this Handler posts to the host's UI queue, whereas Android runs
		/// the work on the given looper's thread.
		/// </summary>
		public Handler(Looper looper) { }
		public Handler(Action<Message> handler) { this.handler = handler; }
		readonly Action<Message> handler;
		public Looper Looper => Looper.MainLooper;
		public bool Post(Action action) { ActivityHost.Post(action, 0, this); return true; }
		public bool Post(Java.Lang.IRunnable r) => Post(r.Run);
		public bool PostDelayed(Action action, long delayMillis) { ActivityHost.Post(action, delayMillis, this); return true; }
		public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostDelayed(r.Run, delayMillis);
		/// <summary>
		/// Queued like Post here, unlike Android, which runs it before anything already queued.
		/// </summary>
		public bool PostAtFrontOfQueue(Action action) => Post(action);
		public void RemoveCallbacks(Action action) => ActivityHost.RemovePosted(this, action);
		/// <summary>
		/// The token is ignored; Android removes only callbacks and messages with that token, or
		/// all of them when it is null.
		/// </summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) => ActivityHost.RemovePosted(this, null);
		public bool SendMessage(Message msg) => Post(() => HandleMessage(msg));
		public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });
		public bool SendEmptyMessageDelayed(int what, long delayMillis) => PostDelayed(() => HandleMessage(new Message { What = what }), delayMillis);
		public Message ObtainMessage(int what) => new Message { What = what };
		public virtual void HandleMessage(Message msg) { handler?.Invoke(msg); }
	}

	public sealed class Message : Java.Lang.Object
	{
		public int What { get; set; } public int Arg1 { get; set; } public int Arg2 { get; set; } public Java.Lang.Object Obj { get; set; } public Bundle Data { get; set; }
	}

	public static class SystemClock
	{
		public static long ElapsedRealtime() => System.Environment.TickCount64;
		public static long UptimeMillis() => System.Environment.TickCount64;
		public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
	}

	public enum BuildVersionCodes { Base = 1, Gingerbread = 9, IceCreamSandwich = 14, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26 }

	// What the device says of itself; the host may change any of it.
	public class Build : Java.Lang.Object
	{
		public static string Device { get; set; } = "standin";
		public static string Model { get; set; } = "Android stand-in";
		public static string Product { get; set; } = "standin";
		public static string Manufacturer { get; set; } = "stand-in";
		public static string Brand { get; set; } = "stand-in";
		public static string Serial { get; set; } = "0000";
		public static string Id { get; set; } = "STANDIN";
		public class VERSION
		{
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.M;
			public static string Sdk => ((int)SdkInt).ToString();
			public static string Release { get; set; } = "6.0";
		}
	}

	public sealed class PowerManager : Java.Lang.Object
	{
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock { Tag = tag };
		/// <summary>
		/// Screen and interactive states are fixed at true in this stub, unlike Android, which
		/// reports the device's state.
		/// </summary>
		public bool IsScreenOn => true;
		public bool IsInteractive => true;
		public sealed class WakeLock : Java.Lang.Object
		{
			int count;
			public string Tag { get; set; }
			public void Acquire() { count++; }
			/// <summary>
			/// The timeout is ignored, so the lock is held until Release; Android releases it by
			/// itself when the timeout ends.
			/// </summary>
			public void Acquire(long timeout) { count++; }
			public void Release() { if (count == 0) throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag); count--; }
			public bool IsHeld => count > 0;
		}
	}
	[Flags] public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, ProximityScreenOff = 32, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }

	// Storage folders live under the host's data folder.
	public class Environment : Java.Lang.Object
	{
		public const string MediaMounted = "mounted";
		public static Java.IO.File ExternalStorageDirectory => ActivityHost.Folder("sdcard");
		public static Java.IO.File DataDirectory => ActivityHost.Folder("data");
		public static string ExternalStorageState => MediaMounted;
		public static string DirectoryDownloads => "Download";
		public static string DirectoryPictures => "Pictures";
		public static string DirectoryDcim => "DCIM";
		public static string DirectoryMusic => "Music";
		public static string DirectoryMovies => "Movies";
		public static string DirectoryDocuments => "Documents";
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => ActivityHost.Folder("sdcard/" + type);
	}

	public class Process : Java.Lang.Object
	{
		public static int MyPid() => System.Environment.ProcessId;
		// Killing the app's own process ends the app in the host: the activity stack is torn down.
		public static void KillProcess(int pid) { if (pid == MyPid()) ActivityHost.KillProcess(); }
	}

	public class Vibrator : Java.Lang.Object
	{
		public long LastVibration { get; private set; }
		public virtual bool HasVibrator => true;
		public virtual void Vibrate(long milliseconds) { LastVibration = milliseconds; }
		public virtual void Vibrate(long[] pattern, int repeat) { LastVibration = pattern.Sum(); }
		public virtual void Cancel() { }
	}
}
