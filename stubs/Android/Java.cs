// Stand-in for Mono.Android (Java.Lang, Java.IO, Java.Util): the Java base objects the app touches, mapped onto .NET.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// Maps Java base types onto .NET. Object hands out a counter-based handle per instance and
	/// converts strings, numbers and arrays to and from ValueBox wrappers, whose equality and hash
	/// follow the boxed value. Throwable derives from System.Exception, so Java exceptions are
	/// thrown and caught as .NET ones. Thread runs its action on a System.Threading.Thread, and
	/// File forwards to System.IO.
	/// </summary>
	public class Object : IJavaObject, IDisposable
	{
		static long nextHandle = 0x1000;
		IntPtr handle;

		public Object() { handle = new IntPtr(Interlocked.Increment(ref nextHandle)); }
		public Object(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle; }

		public IntPtr Handle => handle;
		public bool IsDisposed { get; private set; }
		protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { handle = value; }
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual System.Type ThresholdType => typeof(Object);

		public void Dispose() { if (IsDisposed) return; IsDisposed = true; Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose(bool disposing) { }

		// Handles are plain numbers here; a handle the host knows maps back to its object.
		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

		public static implicit operator Object(string value) => value == null ? null : new String(value);
		public static implicit operator Object(int value) => new Integer(value);
		public static implicit operator Object(long value) => new Long(value);
		public static implicit operator Object(bool value) => new Boolean(value);
		public static implicit operator Object(double value) => new Double(value);
		public static implicit operator Object(Object[] value) => value == null ? null : new Array(value);
		public static implicit operator Object(string[] value) => value == null ? null : new Array(value);
		public static implicit operator Object(int[] value) => value == null ? null : new Array(value);
		public static explicit operator string(Object value) => value?.ToString();
		public static explicit operator int(Object value) => Convert.ToInt32(((IValueBox)value).Value);
		public static explicit operator long(Object value) => Convert.ToInt64(((IValueBox)value).Value);
		public static explicit operator bool(Object value) => Convert.ToBoolean(((IValueBox)value).Value);
		public static explicit operator double(Object value) => Convert.ToDouble(((IValueBox)value).Value);
	}

	// A boxed .NET value seen as a Java object (String, Integer, arrays ...).
	public interface IValueBox { object Value { get; } }

	public class ValueBox<T> : Object, IValueBox
	{
		public ValueBox(T value) { Value = value; }
		public T Value { get; }
		object IValueBox.Value => Value;
		public override string ToString() => Value?.ToString();
		public override bool Equals(object obj) => obj is IValueBox b ? Equals(b.Value, Value) : Equals(obj, Value);
		public override int GetHashCode() => Value?.GetHashCode() ?? 0;
	}

	public interface ICharSequence : IJavaObject, IEnumerable<char> { int Length(); char CharAt(int index); }
	public sealed class String : ValueBox<string>, ICharSequence
	{
		public String(string value) : base(value ?? "") { }
		public int Length() => Value.Length;
		public char CharAt(int index) => Value[index];
		public IEnumerator<char> GetEnumerator() => Value.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
	public sealed class Integer : ValueBox<int> { public Integer(int value) : base(value) { } public int IntValue() => Value; }
	public sealed class Long : ValueBox<long> { public Long(long value) : base(value) { } public long LongValue() => Value; }
	public sealed class Boolean : ValueBox<bool> { public Boolean(bool value) : base(value) { } public bool BooleanValue() => Value; }
	public sealed class Double : ValueBox<double> { public Double(double value) : base(value) { } public double DoubleValue() => Value; }
	public sealed class Array : ValueBox<System.Array> { public Array(System.Array value) : base(value) { } }

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception inner) : base(message, inner) { }
		public virtual string LocalizedMessage => Message;
		public virtual void PrintStackTrace() { Console.Error.WriteLine(this); }
		public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
	}
	public class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } public Exception(string message, System.Exception inner) : base(message, inner) { } }
	public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string message) : base(message) { } public RuntimeException(string message, System.Exception inner) : base(message, inner) { } }
	public class IllegalStateException : RuntimeException { public IllegalStateException() { } public IllegalStateException(string message) : base(message) { } }
	public class IllegalArgumentException : RuntimeException { public IllegalArgumentException() { } public IllegalArgumentException(string message) : base(message) { } }
	public class IndexOutOfBoundsException : RuntimeException { public IndexOutOfBoundsException() { } public IndexOutOfBoundsException(string message) : base(message) { } }
	public class UnsupportedOperationException : RuntimeException { public UnsupportedOperationException() { } public UnsupportedOperationException(string message) : base(message) { } }
	public class NullPointerException : RuntimeException { public NullPointerException() { } public NullPointerException(string message) : base(message) { } }
	public class InterruptedException : Exception { public InterruptedException() { } public InterruptedException(string message) : base(message) { } }
	public class Error : Throwable { public Error() { } public Error(string message) : base(message) { } }
	public class LinkageError : Error { public LinkageError() { } public LinkageError(string message) : base(message) { } }
	public class UnsatisfiedLinkError : LinkageError { public UnsatisfiedLinkError() { } public UnsatisfiedLinkError(string message) : base(message) { } }
	public class VirtualMachineError : Error { public VirtualMachineError() { } public VirtualMachineError(string message) : base(message) { } }
	public class OutOfMemoryError : VirtualMachineError { public OutOfMemoryError() { } public OutOfMemoryError(string message) : base(message) { } }

	public interface IRunnable : IJavaObject { void Run(); }
	public class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable(Action handler) { action = handler; }
		public virtual void Run() { action?.Invoke(); }
	}

	public class Thread : Object, IRunnable
	{
		readonly System.Threading.Thread thread;
		readonly Action action;
		/// <summary>
		/// The thread is a background thread, so it does not keep the process alive; Java threads
		/// are non-daemon by default and do.
		/// </summary>
		public Thread(Action runHandler) { action = runHandler; thread = new System.Threading.Thread(() => Run()) { IsBackground = true }; }
		public Thread(IRunnable runnable) : this(runnable.Run) { }
		public virtual void Run() { action?.Invoke(); }
		public virtual void Start() { thread.Start(); }
		public virtual void Interrupt() { thread.Interrupt(); }
		public virtual void Join() { thread.Join(); }
		public virtual bool IsAlive => thread.IsAlive;
		public static void Sleep(long millis) { System.Threading.Thread.Sleep((int)millis); }
	}

	public sealed class JavaSystem : Object
	{
		// Native libraries are not loaded by the stand-in; the call only records the name.
		public static readonly List<string> LoadedLibraries = new List<string>();
		/// <summary>
		/// Never throws UnsatisfiedLinkError, as Java does for a library it cannot find.
		/// </summary>
		public static void LoadLibrary(string libName) { lock (LoadedLibraries) LoadedLibraries.Add(libName); }
		public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		public static long NanoTime() => DateTime.UtcNow.Ticks * 100;
		/// <summary>
		/// Every key but line.separator gives null, where Java also answers keys such as os.name
		/// and user.dir.
		/// </summary>
		public static string GetProperty(string key) => key == "line.separator" ? System.Environment.NewLine : null;
	}

	// A .NET type seen as its Java class: the name is the one a ComponentName made from the type holds.
	public sealed class Class : Object
	{
		Class(System.Type type) { Name = type.FullName; }
		public static Class FromType(System.Type type) => new Class(type);
		public string Name { get; }
	}
}

namespace Java.IO
{
	// java.io.File on top of System.IO.
	public class File : Java.Lang.Object
	{
		// /sdcard is the device's external storage (Environment.ExternalStorageDirectory), as its link on a device.
		public File(string pathname) { Path = (pathname + "/").StartsWith("/sdcard/") ? Android.OS.Environment.ExternalStorageDirectory.Path + pathname.Substring(7) : pathname; }
		public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }
		public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }

		public virtual string Path { get; }
		public virtual string AbsolutePath => System.IO.Path.GetFullPath(Path);
		/// <summary>
		/// Does not resolve symbolic links as Java's canonical path does.
		/// </summary>
		public virtual string CanonicalPath => AbsolutePath;
		public virtual string Name => System.IO.Path.GetFileName(Path.TrimEnd('/', '\\'));
		public virtual string Parent => System.IO.Path.GetDirectoryName(AbsolutePath.TrimEnd('/', '\\'));
		public virtual File ParentFile => Parent == null ? null : new File(Parent);
		public virtual bool IsDirectory => System.IO.Directory.Exists(Path);
		public virtual bool IsFile => System.IO.File.Exists(Path);
		public virtual bool Exists() => IsFile || IsDirectory;
		public virtual long Length() => IsFile ? new System.IO.FileInfo(Path).Length : 0;
		public virtual long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0;
		public virtual bool Delete()
		{
			if (IsFile) { System.IO.File.Delete(Path); return true; }
			if (IsDirectory && System.IO.Directory.GetFileSystemEntries(Path).Length == 0) { System.IO.Directory.Delete(Path); return true; }
			return false;
		}
		public virtual string[] List() => IsDirectory ? Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), System.IO.Path.GetFileName) : null;
		public virtual File[] ListFiles() => IsDirectory ? Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), p => new File(p)) : null;
		/// <summary>
		/// Creates missing parent folders too; Java's mkdir returns false when the parent does not
		/// exist.
		/// </summary>
		public virtual bool Mkdir() => Mkdirs();
		public virtual bool Mkdirs() { if (IsDirectory) return false; System.IO.Directory.CreateDirectory(Path); return true; }
		public virtual bool CreateNewFile() { if (Exists()) return false; System.IO.File.WriteAllBytes(Path, new byte[0]); return true; }
		/// <summary>
		/// Directories give false here, where Java can rename them too.
		/// </summary>
		public virtual bool RenameTo(File dest) { if (!IsFile) return false; System.IO.File.Move(Path, dest.Path); return true; }
		public override string ToString() => Path;
	}

	public class IOException : Java.Lang.Exception { public IOException() { } public IOException(string message) : base(message) { } }
	public class FileNotFoundException : IOException { public FileNotFoundException() { } public FileNotFoundException(string message) : base(message) { } }
	public interface ISerializable : IJavaObject { }
	public class InputStream : Java.Lang.Object { }
	public class OutputStream : Java.Lang.Object { }
}

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid value;
		UUID(Guid value) { this.value = value; }
		/// <summary>
		/// A malformed string throws FormatException from Guid.Parse, not Java's
		/// IllegalArgumentException.
		/// </summary>
		public static UUID FromString(string name) => new UUID(Guid.Parse(name));
		public static UUID RandomUUID() => new UUID(Guid.NewGuid());
		public override string ToString() => value.ToString();
		public override bool Equals(object obj) => obj is UUID u && u.value == value;
		public override int GetHashCode() => value.GetHashCode();
	}

	public sealed class Locale : Java.Lang.Object
	{
		public Locale(string language) : this(language, "") { }
		public Locale(string language, string country) { Language = language; Country = country; }
		public string Language { get; }
		public string Country { get; }
		public static Locale Default { get; set; } = new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
		public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
	}
}

namespace Java.Text { }
namespace Java.Security { }
