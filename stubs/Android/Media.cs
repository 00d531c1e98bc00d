// Stand-in for Mono.Android (Android.Media, Android.Webkit, Android.Appwidget, Android.InputMethodServices): players, web views and widgets that keep their state; nothing plays or renders.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Media
{
	public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }
	[Flags] public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
	[Flags] public enum VolumeNotificationFlags { ShowUi = 1, PlaySound = 4 }

	// Playback is a state: Start plays until the host ends it (Complete) or the code stops it. Live players are listed in Players.
	public class MediaPlayer : Java.Lang.Object
	{
		static readonly List<MediaPlayer> players = new List<MediaPlayer>();
		public static IReadOnlyList<MediaPlayer> Players { get { lock (players) return players.ToList(); } }
		public MediaPlayer() { lock (players) players.Add(this); }
		public static MediaPlayer Create(Context context, Net.Uri uri) { var p = new MediaPlayer { DataSource = uri?.ToString() }; p.prepared = true; return p; }
		public static MediaPlayer Create(Context context, int resid) { var p = new MediaPlayer { DataSource = "res:" + ResourceIdManager.GetName(resid) }; p.prepared = true; return p; }
		bool prepared, released;
		public string DataSource { get; private set; }
		public Stream AudioStreamType { get; private set; } = Stream.Music;
		public float Volume { get; private set; } = 1;
		public virtual bool IsPlaying { get; private set; }
		public virtual bool Looping { get; set; }
		public virtual int CurrentPosition { get; private set; }
		/// <summary>
		/// Always 0 here; Android gives the source's length in milliseconds, or -1 when none is
		/// known.
		/// </summary>
		public virtual int Duration => 0;
		public event EventHandler Completion;
		public event EventHandler Prepared;
		public event EventHandler<ErrorEventArgs> Error;
		void Check() { if (released) throw new Java.Lang.IllegalStateException("MediaPlayer released"); }
		public virtual void SetDataSource(string path) { Check(); DataSource = path; }
		public virtual void SetDataSource(Context context, Net.Uri uri) => SetDataSource(uri?.ToString());
		public virtual void Prepare() { Check(); prepared = true; }
		/// <summary>
		/// Prepared is raised synchronously before this returns; Android prepares in the background
		/// and raises it later.
		/// </summary>
		public virtual void PrepareAsync() { Prepare(); Prepared?.Invoke(this, EventArgs.Empty); }
		public virtual void Start() { Check(); if (!prepared) throw new Java.Lang.IllegalStateException("start called in state Idle"); IsPlaying = true; }
		public virtual void Pause() { Check(); IsPlaying = false; }
		public virtual void Stop() { Check(); IsPlaying = false; prepared = false; }
		public virtual void Reset() { Check(); IsPlaying = false; prepared = false; DataSource = null; }
		public virtual void Release() { IsPlaying = false; released = true; lock (players) players.Remove(this); }
		public virtual void SeekTo(int msec) { CurrentPosition = msec; }
		public virtual void SetAudioStreamType(Stream streamtype) { AudioStreamType = streamtype; }
		/// <summary>
		/// Only the left volume is kept; Android sets each channel to its own value.
		/// </summary>
		public virtual void SetVolume(float leftVolume, float rightVolume) { Volume = leftVolume; }
		// The host ends playback: a looping player keeps playing, else it stops and Completion is raised.
		public void Complete()
		{
			if (!IsPlaying || Looping) return;
			IsPlaying = false;
			Completion?.Invoke(this, EventArgs.Empty);
		}
		public class ErrorEventArgs : EventArgs { public bool Handled { get; set; } public MediaError What { get; set; } public int Extra { get; set; } }
	}
	public enum MediaError { Unknown = 1, ServerDied = 100 }

	public class RingtoneManager : Java.Lang.Object
	{
		public const string ActionRingtonePicker = "android.intent.action.RINGTONE_PICKER", ExtraRingtoneExistingUri = "android.intent.extra.ringtone.EXISTING_URI",
			ExtraRingtonePickedUri = "android.intent.extra.ringtone.PICKED_URI", ExtraRingtoneShowDefault = "android.intent.extra.ringtone.SHOW_DEFAULT",
			ExtraRingtoneShowSilent = "android.intent.extra.ringtone.SHOW_SILENT", ExtraRingtoneTitle = "android.intent.extra.ringtone.TITLE",
			ExtraRingtoneType = "android.intent.extra.ringtone.TYPE", ExtraRingtoneDefaultUri = "android.intent.extra.ringtone.DEFAULT_URI";
		/// <summary>
		/// For a combined type such as All this picks the alarm setting first, and it gives
		/// ringtone when no flag is set; Android's GetDefaultUri checks Ringtone first, then
		/// Notification, then Alarm, and gives null for no flag.
		/// </summary>
		static string Setting(RingtoneType type) => (type & RingtoneType.Alarm) != 0 ? "alarm_alert" : (type & RingtoneType.Notification) != 0 ? "notification_sound" : "ringtone";
		public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/" + Setting(type));
		/// <summary>
		/// Builds a fixed URI from the setting name and never gives null; Android reads the user's
		/// chosen sound, which can be null.
		/// </summary>
		public static Net.Uri GetActualDefaultRingtoneUri(Context context, RingtoneType type) => Net.Uri.Parse("content://media/internal/audio/media/" + Setting(type));
		public static Ringtone GetRingtone(Context context, Net.Uri ringtoneUri) => ringtoneUri == null ? null : new Ringtone(ringtoneUri);
	}
	public class Ringtone : Java.Lang.Object
	{
		internal Ringtone(Net.Uri uri) { Uri = uri; }
		public Net.Uri Uri { get; }
		public virtual bool IsPlaying { get; private set; }
		public virtual Stream StreamType { get; set; } = Stream.Ring;
		public virtual void Play() { IsPlaying = true; }
		public virtual void Stop() { IsPlaying = false; }
		/// <summary>
		/// The title is the URI's last path segment here; Android reads it from the media store.
		/// </summary>
		public virtual string GetTitle(Context context) => Uri.LastPathSegment;
	}
	public class AudioManager : Java.Lang.Object
	{
		readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int>();
		public virtual RingerMode RingerMode { get; set; } = RingerMode.Normal;
		public virtual int GetStreamVolume(Stream streamType) => volumes.TryGetValue(streamType, out var v) ? v : 10;
		/// <summary>
		/// Every stream has a maximum of 15 here, and GetStreamVolume starts each at 10; on Android
		/// both depend on the stream and the device.
		/// </summary>
		public virtual int GetStreamMaxVolume(Stream streamType) => 15;
		/// <summary>
		/// Flags are ignored, so no volume panel is shown and no sound is played; the index is
		/// clamped to 0..15.
		/// </summary>
		public virtual void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags) { volumes[streamType] = Math.Max(0, Math.Min(15, index)); }
		public virtual bool SpeakerphoneOn { get; set; }
		public virtual Mode Mode { get; set; }
	}
	public enum Mode { Normal = 0, Ringtone = 1, InCall = 2, InCommunication = 3 }
}

namespace Android.Webkit
{
	// A web view keeps its URL, history and data, and calls its client as a page starts and finishes. Pages of this machine
	// (http on a loopback host) are fetched with the cookie manager's cookies, following redirects, and local pages (file://)
	// are read: Title and Data are the page's; other pages are not fetched.
	public class WebView : Widget.AbsoluteLayout
	{
		readonly List<string> history = new List<string>();
		WebViewClient client;
		WebChromeClient chromeClient;
		IDownloadListener downloadListener;
		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public WebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		public virtual WebSettings Settings { get; } = new Settings_();
		public virtual string Url => history.LastOrDefault();
		public virtual string Title { get; private set; }
		public string Data { get; private set; }
		public IReadOnlyList<string> History => history;
		public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();
		public WebViewClient Client => client;
		public WebChromeClient ChromeClient => chromeClient;
		public bool IsPaused { get; private set; }
		public int Progress { get; private set; }

		void Load(string url)
		{
			history.Add(url);
			client?.OnPageStarted(this, url, null);
			Progress = 0;
			if (System.Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") && uri.IsLoopback)
			{
				var index = history.Count - 1;
				Title = null;
				var jar = new System.Net.CookieContainer();
				var cookies = CookieManager.Instance.GetCookie(url);
				if (cookies != null) jar.SetCookies(uri, cookies.Replace("; ", ","));
				System.Threading.Tasks.Task.Run(async () =>
				{
					string page = null, final = url, error = null;
					try
					{
						using (var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = jar }) { Timeout = TimeSpan.FromSeconds(20) })
						using (var response = await http.GetAsync(uri))
						{
							page = await response.Content.ReadAsStringAsync();
							final = response.RequestMessage.RequestUri.AbsoluteUri;
						}
					}
					catch (Exception e) { error = e.Message; }
					ActivityHost.Post(() =>
					{
						foreach (System.Net.Cookie c in jar.GetAllCookies()) CookieManager.Instance.SetCookie("http://" + c.Domain + "/", c.Name + "=" + c.Value);
						if (index >= history.Count || history[index] != url) return;
						if (error != null) { client?.OnReceivedError(this, ClientError.Connect, error, url); return; }
						history[index] = final;
						Data = page;
						Title = TitleOf(page, final);
						chromeClient?.OnReceivedTitle(this, Title);
						Finish(final);
					}, 0, null, true);
				});
				return;
			}
			if (uri?.IsFile == true)
			{
				// A local page: file:///android_asset/ is the app's Assets, any other file:// a file on the device.
				var path = System.Uri.UnescapeDataString(url.Substring(7));
				try
				{
					using (var reader = new System.IO.StreamReader(path.StartsWith("/android_asset/") ? Content.Res.AssetManager.Instance.Open(path.Substring(15)) : System.IO.File.OpenRead(new Java.IO.File(path).Path)))
						Data = reader.ReadToEnd();
				}
				catch (Exception e) { client?.OnReceivedError(this, ClientError.FileNotFound, e.Message, url); return; }
				Title = TitleOf(Data, url);
				chromeClient?.OnReceivedTitle(this, Title);
			}
			Finish(url);
		}
		void Finish(string url)
		{
			Progress = 100;
			chromeClient?.OnProgressChanged(this, 100);
			client?.OnPageFinished(this, url);
		}
		public virtual void LoadUrl(string url) => Load(url);
		public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Load(url);
		public virtual void LoadData(string data, string mimeType, string encoding) { Data = data; Title = TitleOf(data, null); Load("data:" + mimeType + "," + data); }
		public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Data = data; Title = TitleOf(data, null); Load(baseUrl ?? "about:blank"); }
		static string TitleOf(string page, string otherwise)
		{
			var title = System.Text.RegularExpressions.Regex.Match(page ?? "", "<title>(.*?)</title>", System.Text.RegularExpressions.RegexOptions.Singleline);
			return title.Success ? System.Net.WebUtility.HtmlDecode(title.Groups[1].Value) : otherwise;
		}
		public virtual void PostUrl(string url, byte[] postData) => Load(url);
		// A person follows a link in the page: the client may take it (ShouldOverrideUrlLoading), else the view loads it.
		public void Navigate(string url) { if (client == null || !client.ShouldOverrideUrlLoading(this, url)) Load(url); }
		// The page starts a download: the download listener gets it.
		public void Download(string url, string userAgent, string contentDisposition, string mimetype, long contentLength) => downloadListener?.OnDownloadStart(url, userAgent, contentDisposition, mimetype, contentLength);
		public virtual void Reload() { if (Url != null) { var u = Url; history.RemoveAt(history.Count - 1); Load(u); } }
		public virtual bool CanGoBack() => history.Count > 1;
		/// <summary>
		/// Drops the last entry and raises OnPageFinished without loading the page again; no
		/// forward entry is kept, so CanGoForward stays false, while Android can go forward after
		/// going back.
		/// </summary>
		public virtual void GoBack() { if (CanGoBack()) { history.RemoveAt(history.Count - 1); client?.OnPageFinished(this, Url); } }
		public virtual bool CanGoForward() => false;
		/// <summary>
		/// Does nothing here, so a loopback fetch already started still finishes and raises its
		/// callbacks; Android stops the load.
		/// </summary>
		public virtual void StopLoading() { }
		public virtual void OnPause() { IsPaused = true; }
		public virtual void OnResume() { IsPaused = false; }
		public virtual void Destroy() { }
		public virtual void ClearCache(bool includeDiskFiles) { }
		public virtual void ClearHistory() { if (history.Count > 1) history.RemoveRange(0, history.Count - 1); }
		public virtual void SetWebViewClient(WebViewClient client) { this.client = client; }
		public virtual void SetWebChromeClient(WebChromeClient client) { chromeClient = client; }
		public virtual void SetDownloadListener(IDownloadListener listener) { downloadListener = listener; }
		public virtual void AddJavascriptInterface(Java.Lang.Object @object, string name) { JavascriptInterfaces[name] = @object; }
		/// <summary>
		/// No script is run; the callback always gets the string null, whatever the script would
		/// give on Android.
		/// </summary>
		public virtual void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
		public static void SetWebContentsDebuggingEnabled(bool enabled) { }
		sealed class Settings_ : WebSettings
		{
			public override bool JavaScriptEnabled { get; set; }
			public override bool DomStorageEnabled { get; set; }
			public override bool BuiltInZoomControls { get; set; }
			public override bool DisplayZoomControls { get; set; }
			public override bool LoadWithOverviewMode { get; set; }
			public override bool UseWideViewPort { get; set; }
			public override bool AllowFileAccess { get; set; } = true;
			public override bool AllowContentAccess { get; set; } = true;
			public override bool AllowFileAccessFromFileURLs { get; set; }
			public override bool AllowUniversalAccessFromFileURLs { get; set; }
			public override bool LoadsImagesAutomatically { get; set; } = true;
			public override bool MediaPlaybackRequiresUserGesture { get; set; } = true;
			public override bool JavaScriptCanOpenWindowsAutomatically { get; set; }
			public override bool SupportMultipleWindows { get; set; }
			public override string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 6.0; stand-in)";
			public override CacheModes CacheMode { get; set; } = CacheModes.Default;
			public override void SetSupportZoom(bool support) { }
			public override void SetRenderPriority(RenderPriority priority) { }
		}
	}
	public abstract class WebSettings : Java.Lang.Object
	{
		public abstract bool JavaScriptEnabled { get; set; }
		public abstract bool DomStorageEnabled { get; set; }
		public abstract bool BuiltInZoomControls { get; set; }
		public abstract bool DisplayZoomControls { get; set; }
		public abstract bool LoadWithOverviewMode { get; set; }
		public abstract bool UseWideViewPort { get; set; }
		public abstract bool AllowFileAccess { get; set; }
		public abstract bool AllowContentAccess { get; set; }
		public abstract bool AllowFileAccessFromFileURLs { get; set; }
		public abstract bool AllowUniversalAccessFromFileURLs { get; set; }
		public abstract bool LoadsImagesAutomatically { get; set; }
		public abstract bool MediaPlaybackRequiresUserGesture { get; set; }
		public abstract bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public abstract bool SupportMultipleWindows { get; set; }
		public abstract string UserAgentString { get; set; }
		public abstract CacheModes CacheMode { get; set; }
		public abstract void SetSupportZoom(bool support);
		public abstract void SetRenderPriority(RenderPriority priority);
		public enum RenderPriority { Normal = 0, High = 1, Low = 2 }
	}
	public enum CacheModes { Default = -1, Normal = 0, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }
	public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8, FileNotFound = -14 }

	public class WebViewClient : Java.Lang.Object
	{
		public WebViewClient() { }
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
		public virtual void OnLoadResource(WebView view, string url) { }
	}
	public class WebChromeClient : Java.Lang.Object
	{
		public WebChromeClient() { }
		public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
		public virtual void OnPermissionRequest(PermissionRequest request) { request.Deny(); }
		public virtual void OnProgressChanged(WebView view, int newProgress) { }
		public virtual void OnReceivedTitle(WebView view, string title) { }
		public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;
		public abstract class FileChooserParams : Java.Lang.Object
		{
			public abstract Content.Intent CreateIntent();
			public abstract string[] GetAcceptTypes();
			public abstract ChromeFileChooserMode Mode { get; }
			// The picked files of a chooser result: the intent's data, or nothing when cancelled.
			public static Net.Uri[] ParseResult(int resultCode, Content.Intent data) => resultCode != (int)Result.Ok || data?.Data == null ? null : new[] { data.Data };
		}
	}
	public enum ChromeFileChooserMode { Open = 0, OpenMultiple = 1, Save = 3 }
	public class JsResult : Java.Lang.Object { public void Confirm() { } public void Cancel() { } }
	public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }
	public interface IDownloadListener : IJavaObject { void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength); }
	public abstract class PermissionRequest : Java.Lang.Object
	{
		public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE", ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";
		public abstract string[] GetResources();
		public abstract void Grant(string[] resources);
		public abstract void Deny();
		public abstract Net.Uri Origin { get; }
	}

	// Cookies kept per host name.
	public class CookieManager : Java.Lang.Object
	{
		readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>();
		public static CookieManager Instance { get; } = new CookieManager();
		public virtual bool AcceptCookie() => accept;
		bool accept = true;
		public virtual void SetAcceptCookie(bool accept) { this.accept = accept; }
		/// <summary>
		/// Ignored here; Android sets whether this view accepts third-party cookies.
		/// </summary>
		public virtual void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
		static string Host(string url) => System.Uri.TryCreate(url, UriKind.Absolute, out var u) ? u.Host : url;
		public virtual void SetCookie(string url, string value)
		{
			// Only the name=value pair before the first ';' is kept, under the URL's host;
			// attributes such as Path, Domain and Expires are dropped, while Android honours them.
			var pair = value.Split(';')[0].Split(new[] { '=' }, 2);
			if (!cookies.TryGetValue(Host(url), out var jar)) cookies[Host(url)] = jar = new Dictionary<string, string>();
			jar[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : "";
		}
		public virtual string GetCookie(string url) => cookies.TryGetValue(Host(url), out var jar) && jar.Count > 0 ? string.Join("; ", jar.Select(kv => kv.Key + "=" + kv.Value)) : null;
		public virtual bool HasCookies => cookies.Any(c => c.Value.Count > 0);
		public virtual void RemoveAllCookie() { cookies.Clear(); }
		public virtual void RemoveAllCookies(IValueCallback callback) { cookies.Clear(); callback?.OnReceiveValue(true); }
		/// <summary>
		/// Does nothing here; Android removes the cookies that have no expiry.
		/// </summary>
		public virtual void RemoveSessionCookie() { }
		public virtual void RemoveSessionCookies(IValueCallback callback) { callback?.OnReceiveValue(true); }
		public virtual void Flush() { }
	}
	public sealed class CookieSyncManager : Java.Lang.Object
	{
		public static CookieSyncManager Instance { get; private set; }
		public static CookieSyncManager CreateInstance(Context context) => Instance ?? (Instance = new CookieSyncManager());
		public void Sync() { }
		public void StartSync() { }
		public void StopSync() { }
		public void ResetSync() { }
	}
	[AttributeUsage(AttributeTargets.Method)] public sealed class JavascriptInterfaceAttribute : Attribute { }
}

namespace Android.Appwidget
{
	// An update broadcast (APPWIDGET_UPDATE with "appWidgetIds") reaches OnUpdate.
	public class AppWidgetProvider : BroadcastReceiver
	{
		public AppWidgetProvider() { }
		public override void OnReceive(Context context, Intent intent)
		{
			// Unlike Android, an update with no appWidgetIds extra falls back to the ids listed in
			// WidgetIds for this provider, and APPWIDGET_DELETED never reaches OnDeleted.
			switch (intent.Action)
			{
				case AppWidgetManager.ActionAppwidgetUpdate:
					var ids = intent.Extras?.GetIntArray(AppWidgetManager.ExtraAppwidgetIds) ?? AppWidgetManager.GetInstance(context).GetAppWidgetIds(new ComponentName(context, GetType()));
					if (ids != null && ids.Length > 0) OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
					break;
				case AppWidgetManager.ActionAppwidgetEnabled: OnEnabled(context); break;
				case AppWidgetManager.ActionAppwidgetDisabled: OnDisabled(context); break;
			}
		}
		public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
		public virtual void OnEnabled(Context context) { }
		public virtual void OnDisabled(Context context) { }
		public virtual void OnDeleted(Context context, int[] appWidgetIds) { }
	}
	// Widgets placed on the home screen (WidgetIds, by provider class) and the views last sent to them. A provider's class name
	// is matched as Java names it too: the namespace in lower case ("obvatec.droid.widget.CareWidget").
	public class AppWidgetManager : Java.Lang.Object
	{
		public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE", ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED",
			ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED", ExtraAppwidgetIds = "appWidgetIds", ExtraAppwidgetId = "appWidgetId";
		static readonly AppWidgetManager instance = new AppWidgetManager();
		public static AppWidgetManager GetInstance(Context context) => instance;
		public static Dictionary<string, int[]> WidgetIds { get; } = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
		public static Dictionary<string, Widget.RemoteViews> ProviderViews { get; } = new Dictionary<string, Widget.RemoteViews>(StringComparer.OrdinalIgnoreCase);
		public static Dictionary<int, Widget.RemoteViews> WidgetViews { get; } = new Dictionary<int, Widget.RemoteViews>();
		public virtual void UpdateAppWidget(ComponentName provider, Widget.RemoteViews views) { ProviderViews[provider.ClassName] = views; foreach (var id in GetAppWidgetIds(provider)) WidgetViews[id] = views; }
		public virtual void UpdateAppWidget(int[] appWidgetIds, Widget.RemoteViews views) { foreach (var id in appWidgetIds) WidgetViews[id] = views; }
		public virtual void UpdateAppWidget(int appWidgetId, Widget.RemoteViews views) { WidgetViews[appWidgetId] = views; }
		public virtual int[] GetAppWidgetIds(ComponentName provider) => WidgetIds.TryGetValue(provider.ClassName, out var ids) ? ids : new int[0];
	}
}

namespace Android.InputMethodServices
{
	public class Keyboard : Java.Lang.Object
	{
		/// <summary>
		/// The XML layout is not read, so the keyboard has no keys; only the id is kept.
		/// </summary>
		public Keyboard(Context context, int xmlLayoutResId) { LayoutId = xmlLayoutResId; }
		public int LayoutId { get; }
		public const int KeycodeDelete = -5, KeycodeDone = -4, KeycodeCancel = -3, KeycodeModeChange = -2, KeycodeShift = -1;
	}
	// Key presses come from the host (Press) as the Key event.
	public class KeyboardView : View
	{
		public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public KeyboardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
		public virtual Keyboard Keyboard { get; set; }
		public virtual bool PreviewEnabled { get; set; } = true;
		public event EventHandler<KeyEventArgs> Key;
		public event EventHandler<PressEventArgs> Press;
		public event EventHandler<ReleaseEventArgs> Release;
		public void PressKey(int primaryCode)
		{
			Press?.Invoke(this, new PressEventArgs((Keycode)primaryCode));
			Key?.Invoke(this, new KeyEventArgs((Keycode)primaryCode, new[] { (Keycode)primaryCode }));
			Release?.Invoke(this, new ReleaseEventArgs((Keycode)primaryCode));
		}
		public class KeyEventArgs : EventArgs { public KeyEventArgs(Keycode primaryCode, Keycode[] keyCodes) { PrimaryCode = primaryCode; KeyCodes = keyCodes; } public Keycode PrimaryCode { get; } public Keycode[] KeyCodes { get; } }
		public class PressEventArgs : EventArgs { public PressEventArgs(Keycode primaryCode) { PrimaryCode = primaryCode; } public Keycode PrimaryCode { get; } }
		public class ReleaseEventArgs : EventArgs { public ReleaseEventArgs(Keycode primaryCode) { PrimaryCode = primaryCode; } public Keycode PrimaryCode { get; } }
	}
}
