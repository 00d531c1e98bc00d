// Stand-in for Mono.Android (Android.Content.Res, Android.Content.PM): the app's values/strings, assets and package facts, read from the app folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Runtime;

namespace Android.Content.Res
{
	// Reads <AppFolder>/Resources/values*/*.xml (the default "values" folder) and maps ids through the app's Resource class.
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();
		static string loadedFrom;
		static Dictionary<(string type, string name), XElement> values;

		public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }

		static XElement Value(string type, string name)
		{
			lock (Instance)
			{
				var folder = Path.Combine(ActivityHost.AppFolder, "Resources", "values");
				if (values == null || loadedFrom != folder)
				{
					values = new Dictionary<(string, string), XElement>();
					loadedFrom = folder;
					if (Directory.Exists(folder))
						foreach (var file in Directory.GetFiles(folder, "*.xml"))
							foreach (var e in XDocument.Load(file).Root.Elements())
							{
								var t = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
								if (t != null && e.Attribute("name") != null) values[(t, (string)e.Attribute("name"))] = e;
							}
				}
				return values.TryGetValue((type, name), out var v) ? v : null;
			}
		}

		static XElement Value(string type, int id)
		{
			var name = ResourceIdManager.GetName(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return Value(type, name) ?? throw new NotFoundException("Resource " + type + "/" + name + " is not in Resources/values");
		}

		// Follows "@string/x" style references inside values.
		static string Text(string type, int id) => Deref(type, Value(type, id).Value);
		static string Deref(string type, string text)
		{
			if (text != null && text.StartsWith("@") && text.Contains("/"))
			{
				var parts = text.Substring(1).Split('/');
				var e = Value(parts[0], parts[1]);
				if (e != null) return Deref(parts[0], e.Value);
			}
			return text;
		}

		internal static string ResolveText(string text)
		{
			if (text != null && text.StartsWith("@string/")) return Value("string", text.Substring(8))?.Value.Replace("\\'", "'").Replace("\\n", "\n") ?? text;
			return text;
		}

		public virtual string GetString(int id) => Text("string", id).Replace("\\'", "'").Replace("\\n", "\n").Replace("\\\"", "\"");
		/// <summary>
		/// Only %s and %d specifiers are replaced; others such as %.2f stay as text, unlike
		/// Android, which formats them as String.format does.
		/// </summary>
		public virtual string GetString(int id, params Java.Lang.Object[] formatArgs)
		{
			var format = GetString(id);
			var n = 0;
			// Java's %s, %d and %1$s forms.
			return Regex.Replace(format, @"%(?:(\d+)\$)?[sd]", m => { var i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : n++; return formatArgs[i]?.ToString(); });
		}
		public virtual string GetText(int id) => GetString(id);
		public virtual string[] GetStringArray(int id) => Value("string-array", id).Elements().Select(e => Deref("string", e.Value)).ToArray();
		public virtual Graphics.Color GetColor(int id) => Graphics.Color.ParseColor(Text("color", id));
		public virtual bool GetBoolean(int id) => bool.Parse(Text("bool", id));
		public virtual int GetInteger(int id) => int.Parse(Text("integer", id), CultureInfo.InvariantCulture);
		public virtual float GetDimension(int id)
		{
			var m = Regex.Match(Text("dimen", id), @"^(-?[\d.]+)\s*(dp|dip|sp|px|pt)?$");
			var v = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
			// sp and pt are both multiplied by Density here, while Android scales sp by
			// ScaledDensity and pt by Xdpi/72.
			return m.Groups[2].Value == "px" ? v : v * DisplayMetrics.Density;
		}
		/// <summary>
		/// Android turns any non-zero dimension that rounds to 0 into 1 or -1 pixel; this stub
		/// gives 0.
		/// </summary>
		public virtual int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
		public virtual int GetDimensionPixelOffset(int id) => (int)GetDimension(id);
		// Drawables are not decoded: the drawable keeps its resource id.
		public virtual Graphics.Drawables.Drawable GetDrawable(int id)
		{
			if (ResourceIdManager.GetName(id) == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return new Graphics.Drawables.ColorDrawable { ResourceId = id };
		}
		public virtual int GetIdentifier(string name, string defType, string defPackage)
		{
			var colon = name.IndexOf(':');
			if (colon >= 0) name = name.Substring(colon + 1);
			var slash = name.IndexOf('/');
			if (slash >= 0) { defType = name.Substring(0, slash); name = name.Substring(slash + 1); }
			return ResourceIdManager.GetId(defType, name);
		}
		public virtual string GetResourceEntryName(int id) => ResourceIdManager.GetName(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		public virtual string GetResourceName(int id) => ActivityHost.PackageName + ":" + ResourceIdManager.GetKind(id) + "/" + GetResourceEntryName(id);
		public virtual Stream OpenRawResource(int id)
		{
			var name = GetResourceEntryName(id);
			var folder = Path.Combine(ActivityHost.AppFolder, "Resources", "raw");
			var file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
			return file == null ? throw new NotFoundException("raw/" + name) : File.OpenRead(file);
		}
		public virtual Configuration Configuration { get; } = new Configuration();
		public virtual Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics { WidthPixels = 720, HeightPixels = 1280, Density = 2, ScaledDensity = 2, Xdpi = 320, Ydpi = 320, DensityDpi = Util.DisplayMetricsDensity.Xhigh };
		/// <summary>
		/// The metrics argument and FontScale are ignored here; Android applies them as well.
		/// </summary>
		public virtual void UpdateConfiguration(Configuration config, Util.DisplayMetrics metrics) { Configuration.Locale = config.Locale; Configuration.Orientation = config.Orientation; }
	}

	public sealed class Configuration : Java.Lang.Object
	{
		public Configuration() { }
		public Configuration(Configuration o) { Orientation = o.Orientation; Locale = o.Locale; }
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
		public float FontScale { get; set; } = 1;
	}
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

	// The app's Assets folder in the app folder.
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();
		static string Root => Path.Combine(ActivityHost.AppFolder, "Assets");
		public Stream Open(string fileName)
		{
			var path = Path.Combine(Root, fileName);
			return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
		}
		public string[] List(string path)
		{
			var dir = Path.Combine(Root, path ?? "");
			return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
		}
	}

	// Values of the styleable attributes (Resource.Styleable.X) on a view, read from its layout attributes by attribute name.
	public class TypedArray : Java.Lang.Object
	{
		readonly string[] raw;
		public TypedArray(Util.IAttributeSet set, int[] attrs)
		{
			raw = new string[attrs.Length];
			for (var i = 0; i < attrs.Length && set != null; i++)
			{
				var name = ResourceIdManager.GetName(attrs[i]);
				for (var j = 0; name != null && j < set.AttributeCount; j++)
					if (set.GetAttributeName(j) == name) raw[i] = set.GetAttributeValue(j);
			}
		}
		public int Length() => raw.Length;
		public int IndexCount => raw.Count(r => r != null);
		public bool HasValue(int index) => raw[index] != null;
		public string GetString(int index) => Resources.ResolveText(raw[index]);
		public string GetNonResourceString(int index) => raw[index];
		public bool GetBoolean(int index, bool defValue) => raw[index] == null ? defValue : bool.Parse(raw[index]);
		public int GetInt(int index, int defValue) => raw[index] == null ? defValue : int.Parse(raw[index], CultureInfo.InvariantCulture);
		public int GetInteger(int index, int defValue) => GetInt(index, defValue);
		public float GetFloat(int index, float defValue) => raw[index] == null ? defValue : float.Parse(raw[index], CultureInfo.InvariantCulture);
		public int GetResourceId(int index, int defValue) => raw[index] == null ? defValue : (ResourceIdManager.Resolve(raw[index]) is var id && id != 0 ? id : defValue);
		public int GetDimensionPixelSize(int index, int defValue)
			=> raw[index] == null ? defValue : (int)(float.Parse(Regex.Match(raw[index], @"-?[\d.]+").Value, CultureInfo.InvariantCulture) * (raw[index].EndsWith("px") ? 1 : Resources.Instance.DisplayMetrics.Density));
		public Graphics.Color GetColor(int index, int defValue) => raw[index] == null ? new Graphics.Color(defValue) : Graphics.Color.ParseColor(raw[index]);
		/// <summary>
		/// Recycle does nothing here, so the array stays usable; Android throws on calls to a
		/// recycled TypedArray.
		/// </summary>
		public void Recycle() { }
	}
}

namespace Android.Content.PM
{
	[Flags] public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, FontScale = 1073741824 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10, Locked = 14 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	public enum Permission { Denied = -1, Granted = 0 }
	[Flags] public enum PackageInfoFlags { Activities = 1, Receivers = 2, Services = 4, Providers = 8, Instrumentation = 16, Intents = 32, Signatures = 64, MetaData = 128, GidS = 256, SharedLibraryFiles = 1024, UninstalledPackages = 8192 }

	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();
		public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string name) : base(name) { } }

		static bool Installed(string name) => name == ActivityHost.PackageName || ActivityHost.InstalledPackages.Contains(name);

		public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (!Installed(packageName)) throw new NameNotFoundException(packageName);
			var own = packageName == ActivityHost.PackageName;
			// Installed packages other than the app's own get version name 1.0 and code 1 here
			// rather than their own versions.
			return new PackageInfo { PackageName = packageName, VersionName = own ? ActivityHost.VersionName : "1.0", VersionCode = own ? ActivityHost.VersionCode : 1, ApplicationInfo = GetApplicationInfo(packageName, flags) };
		}
		public virtual ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			if (!Installed(packageName)) throw new NameNotFoundException(packageName);
			return new ApplicationInfo { PackageName = packageName, MetaData = packageName == ActivityHost.PackageName ? ActivityHost.MetaData : new OS.Bundle() };
		}
		public virtual IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags)
			=> new[] { ActivityHost.PackageName }.Concat(ActivityHost.InstalledPackages).Distinct().Select(p => GetApplicationInfo(p, flags)).ToList();
		public virtual Intent GetLaunchIntentForPackage(string packageName)
		{
			if (packageName == ActivityHost.PackageName)
				return ActivityHost.LauncherType == null ? null : new Intent(ActivityHost.Application, ActivityHost.LauncherType).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
			return Installed(packageName) ? new Intent(Intent.ActionMain).SetPackage(packageName).AddCategory(Intent.CategoryLauncher) : null;
		}
		/// <summary>
		/// Every feature is reported present, unlike Android, which answers by what the device has.
		/// </summary>
		public virtual bool HasSystemFeature(string name) => true;
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; } public string VersionName { get; set; } public int VersionCode { get; set; } public ApplicationInfo ApplicationInfo { get; set; }
	}
	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; } public OS.Bundle MetaData { get; set; } public string DataDir { get; set; }
	}
}
