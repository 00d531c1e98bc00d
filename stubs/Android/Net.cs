// Stand-in for Mono.Android (Android.Net, Wifi, Telephony, Locations, Provider, Print; Java.Text/Security): URIs, and network facts the host sets.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Net
{
	// A parsed URI string (hierarchical or opaque); equal when the strings are.
	public abstract class Uri : Java.Lang.Object, IParcelable
	{
		public static readonly Uri Empty = new StringUri("");
		public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new Java.Lang.NullPointerException("uriString"));
		public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
		public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => Parse(baseUri.ToString().TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));
		public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");
		public static string Decode(string s) => System.Uri.UnescapeDataString(s ?? "");
		public abstract string Scheme { get; }
		public abstract string Host { get; }
		public abstract int Port { get; }
		public abstract string Path { get; }
		public abstract string Query { get; }
		public abstract string Fragment { get; }
		public abstract string Authority { get; }
		public abstract string EncodedPath { get; }
		public abstract string SchemeSpecificPart { get; }
		public abstract bool IsAbsolute { get; }
		public virtual IList<string> PathSegments => (Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
		public virtual string LastPathSegment => PathSegments.LastOrDefault();
		public virtual string GetQueryParameter(string key)
			=> (Query ?? "").Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => Decode(p[0]) == key).Select(p => p.Length > 1 ? Decode(p[1].Replace('+', ' ')) : "").FirstOrDefault();
		public Builder BuildUpon() => new Builder(ToString());
		public override bool Equals(object obj) => obj is Uri u && u.ToString() == ToString();
		public override int GetHashCode() => ToString().GetHashCode();

		public sealed class Builder : Java.Lang.Object
		{
			string text;
			readonly List<string> query = new List<string>();
			public Builder() { text = ""; }
			internal Builder(string text) { this.text = text; }
			public Builder Scheme(string scheme) { text = scheme + "://" + text; return this; }
			/// <summary>
			/// Appends to the text as it stands, so it must come before AppendPath, and a second
			/// call adds to the first; Android's builder keeps each part apart, and a later call
			/// replaces it.
			/// </summary>
			public Builder Authority(string authority) { text += authority; return this; }
			public Builder AppendPath(string segment) { text = text.TrimEnd('/') + "/" + Encode(segment); return this; }
			public Builder AppendQueryParameter(string key, string value) { query.Add(Encode(key) + "=" + Encode(value)); return this; }
			public Uri Build() => Parse(text + (query.Count == 0 ? "" : (text.Contains('?') ? "&" : "?") + string.Join("&", query)));
		}

		sealed class StringUri : Uri
		{
			readonly string text;
			readonly System.Uri parsed;
			public StringUri(string text) { this.text = text; System.Uri.TryCreate(text, UriKind.Absolute, out parsed); }
			public override string Scheme => parsed?.Scheme ?? (text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null);
			public override string Host => parsed == null || parsed.HostNameType == UriHostNameType.Unknown && parsed.Host == "" ? null : parsed.Host;
			public override int Port => parsed == null || parsed.IsDefaultPort ? -1 : parsed.Port;
			public override string Path => parsed != null ? (parsed.IsFile ? parsed.LocalPath : Decode(parsed.AbsolutePath)) : text.Split('?', '#')[0];
			public override string EncodedPath => parsed?.AbsolutePath ?? Path;
			/// <summary>
			/// Gives the query as written, still percent-encoded; Android's Query decodes it and
			/// EncodedQuery keeps it encoded.
			/// </summary>
			public override string Query => parsed != null && parsed.Query.Length > 1 ? parsed.Query.Substring(1) : text.Contains('?') && parsed == null ? text.Substring(text.IndexOf('?') + 1) : null;
			public override string Fragment => parsed != null && parsed.Fragment.Length > 1 ? parsed.Fragment.Substring(1) : null;
			public override string Authority => parsed?.Authority;
			public override string SchemeSpecificPart => Scheme == null ? text : text.Substring(Scheme.Length + 1);
			public override bool IsAbsolute => Scheme != null;
			public override string ToString() => text;
		}
	}

	public enum ConnectivityType { Mobile = 0, Wifi = 1, Wimax = 6, Ethernet = 9, Bluetooth = 7 }
	public enum NetworkInfoState { Connecting = 0, Connected = 1, Suspended = 2, Disconnecting = 3, Disconnected = 4, Unknown = 5 }

	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
		// The network the device is on (null: offline); set by the host.
		public static ConnectivityType? ActiveType { get; set; } = ConnectivityType.Wifi;
		public virtual NetworkInfo ActiveNetworkInfo => ActiveType == null ? null : new NetworkInfo(ActiveType.Value, true);
		public virtual NetworkInfo GetNetworkInfo(ConnectivityType networkType) => new NetworkInfo(networkType, ActiveType == networkType);
		public virtual NetworkInfo[] GetAllNetworkInfo() => new[] { GetNetworkInfo(ConnectivityType.Mobile), GetNetworkInfo(ConnectivityType.Wifi) };
	}
	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type, bool connected) { Type = type; IsConnected = connected; }
		public virtual bool IsConnected { get; }
		public virtual bool IsConnectedOrConnecting => IsConnected;
		/// <summary>
		/// Always true here, even for a network that is not connected.
		/// </summary>
		public virtual bool IsAvailable => true;
		public virtual ConnectivityType Type { get; }
		public virtual string TypeName => Type == ConnectivityType.Wifi ? "WIFI" : Type.ToString().ToUpperInvariant();
		public virtual NetworkInfoState GetState() => IsConnected ? NetworkInfoState.Connected : NetworkInfoState.Disconnected;
	}
}

namespace Android.Net.Wifi
{
	public class WifiManager : Java.Lang.Object
	{
		public virtual WifiInfo ConnectionInfo => new WifiInfo();
		public virtual bool IsWifiEnabled { get; set; } = true;
		public virtual bool SetWifiEnabled(bool enabled) { IsWifiEnabled = enabled; return true; }
	}
	public class WifiInfo : Java.Lang.Object
	{
		public static int HostLinkSpeed { get; set; } = 54;
		public virtual int LinkSpeed => ConnectivityManager.ActiveType == ConnectivityType.Wifi ? HostLinkSpeed : -1;
		public virtual int Rssi => -50;
		public virtual string SSID => "\"standin\"";
		public virtual string MacAddress => "02:00:00:00:00:00";
		public virtual int IpAddress => 0x0100007f;
	}
}

namespace Android.Telephony
{
	public enum NetworkType { Unknown = 0, Gprs = 1, Edge = 2, Umts = 3, Cdma = 4, Evdo0 = 5, EvdoA = 6, OneXrtt = 7, Hsdpa = 8, Hsupa = 9, Hspa = 10, Iden = 11, EvdoB = 12, Lte = 13, Ehrpd = 14, Hspap = 15 }
	public class TelephonyManager : Java.Lang.Object
	{
		public static NetworkType HostNetworkType { get; set; } = NetworkType.Lte;
		public virtual NetworkType NetworkType => HostNetworkType;
		public virtual string NetworkOperatorName => "stand-in";
		public virtual string DeviceId => "000000000000000";
		public virtual string Line1Number => null;
		public virtual string SimSerialNumber => null;
	}
}

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; }
		public double Latitude { get; set; } public double Longitude { get; set; } public double Altitude { get; set; } public float Accuracy { get; set; } public long Time { get; set; }
	}
	public class LocationManager : Java.Lang.Object { public const string GpsProvider = "gps", NetworkProvider = "network"; public virtual bool IsProviderEnabled(string provider) => true; }
}

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS", ActionSettings = "android.settings.SETTINGS", ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS", ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
		/// <summary>
		/// Gives a fixed id for android_id and null for any other name; Android reads the device's
		/// settings.
		/// </summary>
		public static class Secure { public const string AndroidId = "android_id"; public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "0123456789abcdef" : null; }
		/// <summary>
		/// Always null; Android gives the stored value of the setting.
		/// </summary>
		public static class System { public const string ScreenBrightness = "screen_brightness"; public static string GetString(ContentResolver resolver, string name) => null; }
	}
	public static class MediaStore { public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ActionVideoCapture = "android.media.action.VIDEO_CAPTURE", ExtraOutput = "output"; }
}

namespace Android.Print { public class PrintManager : Java.Lang.Object { } }

namespace Java.Text
{
	public class SimpleDateFormat : Java.Lang.Object
	{
		readonly string pattern;
		public SimpleDateFormat(string pattern) { this.pattern = pattern; }
		// Java's letters as .NET's: EEEE day name, E/EE/EEE short day name, a AM/PM, S fraction; the others (y M d H h m s) are alike.
		public string Format(DateTime date)
		{
			var p = System.Text.RegularExpressions.Regex.Replace(pattern, "E{4,}", "dddd");
			p = System.Text.RegularExpressions.Regex.Replace(p, "E{1,3}", "ddd");
			// Java's S counts milliseconds while .NET's f gives fraction digits, so S or SS differ
			// from Java for most times; SSS matches.
			p = System.Text.RegularExpressions.Regex.Replace(p, "a+", "tt").Replace('S', 'f');
			return date.ToString(p, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

namespace Java.Security
{
	public class MessageDigest : Java.Lang.Object
	{
		readonly System.Security.Cryptography.HashAlgorithm algorithm;
		readonly System.IO.MemoryStream data = new System.IO.MemoryStream();
		MessageDigest(System.Security.Cryptography.HashAlgorithm algorithm) { this.algorithm = algorithm; }
		public static MessageDigest GetInstance(string name)
		{
			switch (name.ToUpperInvariant().Replace("-", ""))
			{
				case "MD5": return new MessageDigest(System.Security.Cryptography.MD5.Create());
				case "SHA1": return new MessageDigest(System.Security.Cryptography.SHA1.Create());
				case "SHA256": return new MessageDigest(System.Security.Cryptography.SHA256.Create());
				default: throw new NoSuchAlgorithmException(name);
			}
		}
		public void Update(byte[] input) => data.Write(input, 0, input.Length);
		public byte[] Digest() { var r = algorithm.ComputeHash(data.ToArray()); data.SetLength(0); return r; }
		public byte[] Digest(byte[] input) { Update(input); return Digest(); }
		public void Reset() => data.SetLength(0);
	}
	public class NoSuchAlgorithmException : Java.Lang.Exception { public NoSuchAlgorithmException(string message) : base(message) { } }
}
