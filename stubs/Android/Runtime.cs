// Stand-in for Mono.Android (Android.Runtime): the binding glue (JNIEnv, JValue, Register) as no-op calls, and the app's Resource ids read by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public struct JValue
	{
		public long Value;
		public JValue(bool value) { Value = value ? 1 : 0; }
		public JValue(int value) { Value = value; }
		public JValue(long value) { Value = value; }
		public JValue(float value) { Value = BitConverter.SingleToInt32Bits(value); }
		public JValue(double value) { Value = BitConverter.DoubleToInt64Bits(value); }
		public JValue(IntPtr value) { Value = (long)value; }
		public JValue(IJavaObject value) { Value = value == null ? 0 : (long)value.Handle; }
	}

	// There is no Java VM: class and method look-ups hand out fresh numbers and calls do nothing.
	public static class JNIEnv
	{
		static long next = 0x100000;
		static IntPtr NewRef() => new IntPtr(Interlocked.Increment(ref next));
		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle) => cachedJniClassHandle == IntPtr.Zero ? (cachedJniClassHandle = NewRef()) : cachedJniClassHandle;
		public static IntPtr FindClass(string classname) => NewRef();
		public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : NewRef();
		/// <summary>
		/// Every handle gives null here, unlike Android, which returns the Java string's text.
		/// </summary>
		public static string GetString(IntPtr value, JniHandleOwnership transfer) => null;
		public static void DeleteLocalRef(IntPtr jobject) { }
		public static void DeleteGlobalRef(IntPtr jobject) { }
		public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => NewRef();
		public static unsafe IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) => NewRef();
		public static unsafe IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) => NewRef();
		public static unsafe void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
		public static unsafe void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
		public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
		public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
	}

	/// <summary>
	/// The delegate is returned as is; Mono.Android wraps it so an exception thrown from it is
	/// passed to AndroidEnvironment's unhandled-exception handling.
	/// </summary>
	public static class JNINativeWrapper { public static Delegate CreateDelegate(Delegate dlg) => dlg; }

	public static class Extensions
	{
		/// <summary>
		/// A plain cast, which throws InvalidCastException when the object is not a T;
		/// Mono.Android's JavaCast can instead wrap the Java object in a new T for an interface it
		/// implements.
		/// </summary>
		public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }
		public Exception Exception { get; }
		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
		// The host calls this with an exception that escaped the app's UI code; true when a handler took it.
		public static bool RaiseUnhandled(Exception e)
		{
			var args = new RaiseThrowableEventArgs(e);
			UnhandledExceptionRaiser?.Invoke(null, args);
			return args.Handled;
		}
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}
	[AttributeUsage(AttributeTargets.All)] public sealed class GeneratedEnumAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { public bool AllMembers { get; set; } public bool Conditional { get; set; } }

	public class JavaList : Java.Lang.Object, IList
	{
		readonly ArrayList items = new ArrayList();
		public JavaList() { }
		public JavaList(IEnumerable items) { foreach (var i in items) this.items.Add(i); }
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public int Count => items.Count;
		public bool IsReadOnly => false;
		public bool IsFixedSize => false;
		public bool IsSynchronized => false;
		public object SyncRoot => items;
		public int Add(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public bool Contains(object value) => items.Contains(value);
		public void CopyTo(System.Array array, int index) => items.CopyTo(array, index);
		public IEnumerator GetEnumerator() => items.GetEnumerator();
		public int IndexOf(object value) => items.IndexOf(value);
		public void Insert(int index, object value) => items.Insert(index, value);
		public void Remove(object value) => items.Remove(value);
		public void RemoveAt(int index) => items.RemoveAt(index);
	}
	public class JavaList<T> : JavaList, IList<T>
	{
		public JavaList() { }
		public JavaList(IEnumerable<T> items) : base(items) { }
		public new T this[int index] { get => (T)base[index]; set => base[index] = value; }
		public void Add(T item) => base.Add(item);
		public bool Contains(T item) => base.Contains(item);
		public void CopyTo(T[] array, int arrayIndex) => base.CopyTo(array, arrayIndex);
		public int IndexOf(T item) => base.IndexOf(item);
		public void Insert(int index, T item) => base.Insert(index, item);
		public bool Remove(T item) { var had = base.Contains(item); base.Remove(item); return had; }
		public new IEnumerator<T> GetEnumerator() { foreach (var i in (IEnumerable)this) yield return (T)i; }
	}
	public class JavaDictionary<K, V> : Dictionary<K, V> { }

	// The app's generated Resource class (Layout/Id/String/... int fields), found by reflection:
	// the host sets ResourceType, or the type named "Resource" with the most Layout fields is taken.
	public static class ResourceIdManager
	{
		static Type resourceType;
		static Dictionary<int, (string kind, string name)> names;
		static Dictionary<(string kind, string name), int> ids;
		static int nextId = 0x7f7f0000;
		static readonly object gate = new object();

		public static void UpdateIdValues() { }

		public static Type ResourceType
		{
			get
			{
				if (resourceType == null)
					resourceType = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(ResourceIdManager).Assembly)
						.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.Where(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
						.OrderByDescending(t => t.GetNestedType("Layout").GetFields().Length).FirstOrDefault();
				return resourceType;
			}
			set { lock (gate) { resourceType = value; names = null; ids = null; } }
		}

		static void Load()
		{
			if (names != null) return;
			var n = new Dictionary<int, (string, string)>();
			var i = new Dictionary<(string, string), int>();
			var type = ResourceType;
			if (type != null)
				foreach (var nested in type.GetNestedTypes())
					foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
						if (f.FieldType == typeof(int))
						{
							var kind = nested.Name.ToLowerInvariant();
							var id = (int)f.GetValue(null);
							i[(kind, f.Name)] = id;
							if (!n.ContainsKey(id)) n[id] = (kind, f.Name);
						}
			ids = i;
			names = n;
		}

		// kind is the nested class in lower case as in "@kind/name": layout, id, string, drawable, color, style, attribute ...
		public static string GetName(int id) { lock (gate) { Load(); return names.TryGetValue(id, out var v) ? v.name : PlatformName(id); } }
		public static string GetKind(int id) { lock (gate) { Load(); return names.TryGetValue(id, out var v) ? v.kind : null; } }

		public static int GetId(string kind, string name, bool create = false)
		{
			kind = kind == "attr" ? "attribute" : kind == "dimen" ? "dimension" : kind == "anim" ? "animation" : kind == "bool" ? "boolean" : kind;
			lock (gate)
			{
				Load();
				if (ids.TryGetValue((kind, name), out var id)) return id;
				if (!create) return 0;
				// An id the Resource class lacks (an "@+id/x" of a layout) gets a fresh number that maps back to its name.
				id = ++nextId;
				ids[(kind, name)] = id;
				names[id] = (kind, name);
				return id;
			}
		}

		// "@+id/name", "@id/name", "@string/x", "@android:id/x" -> id; 0 when it is not a reference.
		public static int Resolve(string reference, bool create = false)
		{
			if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
			var slash = reference.IndexOf('/');
			if (slash < 0) return 0;
			var kind = reference.Substring(1, slash - 1).TrimStart('+');
			var name = reference.Substring(slash + 1);
			var colon = kind.IndexOf(':');
			if (colon >= 0 && kind.StartsWith("android:")) return PlatformId(kind.Substring(colon + 1), name);
			if (colon >= 0) kind = kind.Substring(colon + 1);
			return GetId(kind, name, create || reference.StartsWith("@+"));
		}

		// Android's own ids (Android.Resource.Id.Content -> "content").
		static string PlatformName(int id)
			=> (id >> 24) != 1 ? null : typeof(Android.Resource).GetNestedTypes().SelectMany(t => t.GetFields()).FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id)?.Name.ToLowerInvariant();

		// "@android:kind/name" -> Android.Resource.Kind.Name (names match ignoring case and underscores).
		static int PlatformId(string kind, string name)
		{
			kind = kind == "attr" ? "attribute" : kind;
			var nested = typeof(Android.Resource).GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, kind, StringComparison.OrdinalIgnoreCase));
			var field = nested?.GetFields().FirstOrDefault(f => string.Equals(f.Name.Replace("_", ""), name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
			return field == null ? 0 : (int)field.GetRawConstantValue();
		}
	}
}

