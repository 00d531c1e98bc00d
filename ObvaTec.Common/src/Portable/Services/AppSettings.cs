/*
 * Keeps account, server, sync, module and sound settings as typed properties that read and write
 * straight through to an IStorage key-value store on every access, so the instance itself holds
 * only two list properties and a saved video-call flag. A few getters supply defaults (the update
 * and refresh intervals, the language). User name and password are stored encrypted through
 * ISecurityService behind a short marker prefix. DateTime values are stored as seconds from a
 * fixed UTC reference instant. LocalBackup serializes the whole object to JSON, encrypts it and
 * writes a file. ReadBackup reads such a file, or a pipe-delimited layout, and pushes each value
 * back through the property setters so the same storage conversions apply.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Services;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTec.Common.Services.Security;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Model;
using System.Linq;
using ObvaTec.Common.Utils;

namespace ObvaTec.Common.Portable.Services
{
	public class AppSettings : IAppSettings
	{
		/// <summary>
		/// All persisted values live here under string keys. Several keys differ from the JSON
		/// names on the properties (FullName is stored under context_user_name, IsAdmin under
		/// isAdmin), so renaming a key orphans values already saved.
		/// </summary>
		private readonly IStorage _storage;
		/// <summary>
		/// Encrypts and decrypts the user name, the password and the whole backup text.
		/// </summary>
		private readonly ISecurityService _securityService;

		/// <summary>
		/// In minutes: 1440 minutes is 24 hours, used when the stored update interval is 0.
		/// </summary>
		const int DefaultUpdateInterval=1440;

        /// <summary>
        /// In minutes, used when the stored mobile refresh interval is 0.
        /// </summary>
        const int DefaultMobileRefreshIntervalInMins = 10;

        /// <summary>
        /// Returned unchanged by WebViewUserAgent; nothing writes it to storage.
        /// </summary>
        const string DefaultWebViewUserAgent = "fensabexcare";

	    /// <summary>
	    /// Returned by Language when the stored language is null or empty.
	    /// </summary>
	    const string DefaultLanguage = "da";
		/// <summary>
		/// Resolves both services from the Mvx container, so they have to be registered before this
		/// constructor runs.
		/// </summary>
		public AppSettings()
		{
			this._storage = Mvx.Resolve<IStorage>();
			this._securityService = Mvx.Resolve<ISecurityService>();
		}

        /// <summary>
        /// Takes the services directly without touching the container; nothing here checks them for
        /// null.
        /// </summary>
        public AppSettings(IStorage storage, ISecurityService securityService)
        {
            this._storage = storage;
            this._securityService = securityService;
        }

		[JsonIgnore]
		public TimeSpan UpdateInterval
		{
			get
			{
				int interval=this._storage.GetInt("update_interval");
                // A stored 0 counts as unset, so the interval never reads back as zero: after
                // SetInt of 0 this getter returns 1440 minutes.
                if (interval == 0)
                {
                    interval = DefaultUpdateInterval;
                }
				return TimeSpan.FromMinutes(interval);
			}
			set
			{
				// Truncates to whole minutes: 90.7 minutes stores 90, and anything under one
				// minute stores 0, which the getter then reads as the 1440-minute default.
				int interval=(int)value.TotalMinutes;
				this._storage.SetInt("update_interval", interval);
			}
		}

		/// <summary>
		/// Shares the update_interval key with UpdateInterval but returns the raw value with no
		/// default, so it can read 0. This is the member the JSON backup carries and
		/// DeserializeJson restores, because UpdateInterval is excluded from JSON.
		/// </summary>
		[JsonProperty("update_interval_minutes")]
		public int UpdateIntervalMinutes 
		{
			get
			{
				return this._storage.GetInt("update_interval");
			}
			set
			{
				this._storage.SetInt("update_interval",value);
			}
		}

		[JsonProperty("domain_name")]
		public string DomainName
		{
			get
			{
				return this._storage.GetString ("domain_name");
			}
			set
			{
				this._storage.SetString ("domain_name", value);
			}
		}

		[JsonProperty("user_id")]
		public int UserId
		{
			get
			{
				return this._storage.GetInt("user_id");
			}
			set
			{
				this._storage.SetInt ("user_id", value);
			}
		}

		[JsonProperty("user_sex")]
		public string UserSex
		{
			get
			{
				return this._storage.GetString ("user_sex");
			}
			set
			{
				this._storage.SetString ("user_sex", value);
			}
		}

		[JsonProperty("cookie_header")]
		public string CookieHeader
		{
			get
			{
				return this._storage.GetString ("cookie_header");
			}
			set
			{
				this._storage.SetString ("cookie_header", value);
			}
		}

		[JsonProperty("domain_set")]
		public bool DomainSet
		{
			get
			{
				return this._storage.GetBool ("domain_set");
			}
			set
			{
				this._storage.SetBool ("domain_set", value);
			}
		}

        [JsonProperty("cs_disable_medicine")]
        public bool DisableMedicine
        {
			get
			{
				return this._storage.GetBool ("cs_disable_medicine");
			}
            set
            {
				this._storage.SetBool ("cs_disable_medicine", value);
            }
        }

		[JsonProperty("language_set")]
		public bool LanguageSet
		{
			get
			{
				return this._storage.GetBool ("language_set");
			}
			set
			{
				this._storage.SetBool ("language_set", value);
			}
		}

		[JsonProperty("domain_url")]
		public string DomainUrl
		{
			get
			{
				return this._storage.GetString ("domain_url");
			}
			set
			{
				this._storage.SetString ("domain_url", value);
			}
		}

		[JsonProperty("user_name")]
		public string UserName
		{
			get
			{
				// Records which steps were reached (raw read, then decryption), so an error report
				// shows how far the getter got.
				var _analitycDic = new Dictionary<string, string> ();
			    // Only its length is used: five characters, the same length as the user: marker
			    // checked below, so the substring drops exactly that marker.
			    const string prefix = "pass:";

                try
                {
                    var result = string.Empty;
                    var userName = this._storage.GetString("user_name"); 

                    _analitycDic.Add (AnalyticsKeyNames.GETRAW, AnalyticsKeyNames.GETRAW);
                    if (!string.IsNullOrEmpty (userName)) 
                    {
                        // A non-empty value without the user: marker is returned as stored, so
                        // values saved in plain form still read back.
                        if (!userName.StartsWith ("user:")) 
                        {
                            return userName;
                        }
                    }  
                    else 
                    {
                        //Precaución: Cuando no hay usuario, devolvemos cadena vacia sin error.
                        return string.Empty;
                    }

                    // Drops the five-character marker and decrypts the rest: for a stored value
                    // user:XYZ, only XYZ goes to Decrypt.
                    result = this._securityService.Decrypt (userName.Substring (prefix.Length));
                    _analitycDic.Add (AnalyticsKeyNames.DECRYPT, AnalyticsKeyNames.DECRYPT);
                    // A null decryption result becomes an empty string, so callers never get null
                    // from this getter.
                    if(result == null)
                    { 
                        return string.Empty;
                    }

                    return result;                                      
                }
                catch (Exception ex)
                {
                    // Any failure in reading or decrypting is reported with the step dictionary,
                    // and the getter then falls through to an empty string instead of throwing.
                    var _analytics = Mvx.GetSingleton<IInsightsService> ();
                    _analytics.ReportError (ex, _analitycDic);
                }
                return string.Empty;
			}
			set
			{
				// Every write is encrypted and gets the user: marker that the getter keys on. A
				// fresh GUID string in N format (32 hex digits, no hyphens) goes to Encrypt on
				// each call.
				var prefix = "user:";
				string result = prefix + this._securityService.Encrypt (value, Guid.NewGuid ().ToString ("N"));
				this._storage.SetString ("user_name", result);
			}
		}

		[JsonProperty("full_name")]
		public string FullName
		{
			get
			{
				// Stored under context_user_name, not under full_name.
				return this._storage.GetString ("context_user_name");
			}
			set
			{
				this._storage.SetString ("context_user_name", value);
			}
		}

		[JsonProperty("is_admin")]
		public bool IsAdmin
		{
			get
			{
				return this._storage.GetBool ("isAdmin");
			}
			set
			{
				this._storage.SetBool ("isAdmin", value);
			}
		}

		[JsonProperty("consent")]
		public int Consent
		{
			get
			{
				return this._storage.GetInt ("consent");
			}
			set
			{
				this._storage.SetInt ("consent", value);
			}
		}

		[JsonProperty("language")]
		public string Language
		{
			get
			{
				// Null and empty both fall back to the default, so setting an empty string reads
				// back as the default rather than as empty.
				var lang = this._storage.GetString ("language");

                if (string.IsNullOrEmpty(lang))
                {
                    lang = DefaultLanguage;
                }

				return lang;
			}
			set
			{
				this._storage.SetString ("language", value);
			}
		}

		[JsonProperty("password")]
		public string Password
		{
			get
			{
                var prefix = "pass:"; 
                var passUnencrypted = this._storage.GetString ("password");

                // Verificar si la contraseña está cifrada o en texto plano
                if (string.IsNullOrEmpty(passUnencrypted) || !passUnencrypted.StartsWith(prefix))
                {
                    // A null, empty or unmarked value is returned exactly as stored. A plain
                    // password therefore still reads back, and null stays null, unlike UserName,
                    // which turns empty into an empty string.
                    return passUnencrypted;
                }
					
                // Drops the five-character pass: marker before decrypting. Unlike UserName, this
                // getter catches nothing, so a decryption failure reaches the caller.
                return this._securityService.Decrypt (passUnencrypted.Substring (prefix.Length));
			}
			set
			{
				var prefix = "pass:";
                // Always stores the encrypted form with the pass: marker, so after any write the
                // getter takes the decrypt path.
                var passUnencrypted = prefix + this._securityService.Encrypt (value, Guid.NewGuid ().ToString ("N"));
                this._storage.SetString ("password", passUnencrypted);
			}
		}

		[JsonProperty("update_url")]
		public string SyncUrl
		{
			get
			{
				return this._storage.GetString ("update_url");
			}
			set
			{
				this._storage.SetString ("update_url", value);
			}
		}

        [JsonProperty("trees_xml")]
        public string TreesXml
        {
            get
            {
                return this._storage.GetString("trees_xml");
            }
            set
            {
                this._storage.SetString("trees_xml", value);
            }
        }

		[JsonProperty("AlarmEnabled")]
		public bool AlarmEnabled
		{
			get
			{
				return this._storage.GetBool ("alarm_enabled");
			}
			set
			{
				this._storage.SetBool ("alarm_enabled", value);
			}
		}

        [JsonProperty("show_all_events")]
        public bool ShowAllEvents
        {
            get
            {
                return this._storage.GetBool("show_all_events");
            }
            set
            {
                this._storage.SetBool("show_all_events", value);
            }
		}

        [JsonProperty("audio_incoming_message")]
        public bool AudioIncomingMessage
        {
            get
            {          
                // Reads through GetBoolTrue, while every other flag in this class uses GetBool.
                return this._storage.GetBoolTrue("audio_incoming_message");
            }
            set
            {
                this._storage.SetBool("audio_incoming_message", value);
            }
        }

		[JsonProperty("required_reload_from_server")]
		public bool RequireReloadFromServer
		{
			get
			{
				// The storage key RequireReloadFromServer differs from the JSON name
				// required_reload_from_server.
				return this._storage.GetBool ("RequireReloadFromServer");
			}
			set
			{
				this._storage.SetBool ("RequireReloadFromServer", value);
			}
		}

		[JsonProperty("badge_count")]
		public int BadgeCount
		{
			get
			{
				return this._storage.GetInt ("badge_count");
			}
			set
			{
				this._storage.SetInt ("badge_count", value);
			}
		}

	    /// <summary>
	    /// Fixed UTC origin for every stored DateTime value; changing it shifts every saved date.
	    /// </summary>
	    private static readonly DateTime ReferenceDateTime = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts to UTC first, so the stored number does not depend on the local offset: an
        /// instant one day after the reference gives 86400.0. A DateTime of Unspecified kind is
        /// treated as local by ToUniversalTime.
        /// </summary>
        private static double DoubleFromDate(DateTime value)
        {
            return (value.ToUniversalTime() - ReferenceDateTime).TotalSeconds;
        }

        /// <summary>
        /// Inverse of DoubleFromDate, returning local time. A stored 0 gives the reference instant
        /// shown in local time, and a round trip keeps the instant but returns a Local-kind value.
        /// </summary>
        private static DateTime DateFromDouble(double value)
        {
            var dateTime = ReferenceDateTime;
            dateTime = dateTime.AddSeconds(value);
            return dateTime.ToLocalTime();
        }

		[JsonProperty("update_date")]
		public DateTime UpdateDate
		{
			get
			{
				// The three DateTime properties below use the same conversion and differ only in
				// their storage key.
				return DateFromDouble(this._storage.GetDouble("update_date"));
			}
			set
			{
				this._storage.SetDouble ("update_date", DoubleFromDate(value));
			}
		}

		[JsonProperty("mobile_client_last_sync_date_time")]
		public DateTime MobileClientLastSyncDateTime
		{
			get
			{
                return DateFromDouble(this._storage.GetDouble("mobileClientLastSyncDateTime"));
			}
			set
			{
				this._storage.SetDouble ("mobileClientLastSyncDateTime", DoubleFromDate(value));
			}
		}

		[JsonProperty("server_last_sync_datetime")]
		public string ServerLastSyncDateTimeString
		{
			get
			{
				// Kept as the raw string the caller supplies; no date parsing happens here.
				return this._storage.GetString ("serverLastSyncDateTime");
			}
			set
			{
				this._storage.SetString ("serverLastSyncDateTime", value);
			}
		}

		[JsonProperty("scheduledicaldownloaddatetime")]
		public DateTime NextScheduledIcalDownloadDateTime
		{
			get
			{
                return DateFromDouble(this._storage.GetDouble("scheduledicaldownloaddatetime"));
			}
			set
			{
				this._storage.SetDouble ("scheduledicaldownloaddatetime", DoubleFromDate(value));
			}
		}

		public IList<string> ModulesAvailable
		{
			get
			{
				// A null stored value gives a new empty list. Otherwise the semicolon-joined
				// string is split back, so a;b gives two items and an empty string gives one empty
				// item. The result is an array, so adding or removing items on it throws
				// NotSupportedException.
				var val = this._storage.GetString ("modulesAvailable");
				if (val == null) {
					return new List<string>();
				}
				return val.Split (new [] { ';' });
			}
            set
            {
                // Null is written as an empty string, which the getter then returns as a single
                // empty item rather than an empty list.
                if (value == null)
                {
                    value = new List<string>();
                }
                var val = String.Join (";", value);
				this._storage.SetString ("modulesAvailable", val);
			}
		}

		/// <summary>
		/// Raw semicolon-separated form of the same modulesAvailable key; this is the form the JSON
		/// backup carries and restores.
		/// </summary>
		[JsonProperty("modulesAvailable")]
		public string ModulesAvailableStr
		{
			get
			{
				return this._storage.GetString ("modulesAvailable");
			}
			set
			{
				this._storage.SetString ("modulesAvailable", value);
			}
		}

		[JsonProperty("fall_url")]
		public string FallUrl
		{
			get
			{
				return this._storage.GetString ("fall_url");
			}
			set
			{
				this._storage.SetString ("fall_url", value);
			}
		}

        [JsonProperty("devicedata_url")]
        public string DeviceDataUrl
        {
			get
			{
				return this._storage.GetString ("devicedata_url");
			}
            set
            {
				this._storage.SetString ("devicedata_url", value);
            }
        }

        [JsonProperty("fallmodule_buttonpressed")]
        public int FallModuleButtonPressedForInSecs
        {
			get
			{
				return this._storage.GetInt ("fallmodule_buttonpressed");
			}
            set
            {
				this._storage.SetInt ("fallmodule_buttonpressed", value);
            }
        }

        [JsonProperty("fallmodule_alarmsoundfor")]
        public int FallModuleAlarmToSoundForInSecs {
			get
			{
                return this._storage.GetInt("fallmodule_alarmsoundfor");
			}
			set
			{
                this._storage.SetInt("fallmodule_alarmsoundfor", value);
			}
        }

        [JsonProperty("fallmodule_includegps")]
        public bool FallModuleIncludeGpsPosition
        {
			get
			{
				return this._storage.GetBool ("fallmodule_includegps");
			}
            set
            {
				this._storage.SetBool ("fallmodule_includegps", value);
            }
        }

        /// <summary>
        /// Kept only in memory on this instance; not written to storage and lost with the instance.
        /// </summary>
        public IList<string> FallModuleAlarmReceivers { get; set; }

        /// <summary>
        /// Also in memory only; nothing here persists it.
        /// </summary>
        public List<Message> MessagesUnnotified { get; set; }

		public TimeSpan MobileRefreshInterval{
			get
			{
				// Same zero-as-unset rule as UpdateInterval, here with a 10-minute default.
				int interval=this._storage.GetInt("mobile_refresh_interval");
                if (interval == 0)
                {
                    interval = DefaultMobileRefreshIntervalInMins;
                }
                return TimeSpan.FromMinutes(interval);
			}
			set
			{
				// Truncates to whole minutes: 30 seconds stores 0, which then reads back as 10
				// minutes.
				int interval=(int)value.TotalMinutes;
				this._storage.SetInt("mobile_refresh_interval", interval);
			}
		}

		/// <summary>
		/// Raw view of the same key with no default, used by the JSON restore.
		/// </summary>
		[JsonProperty("mobile_refresh_interval")]
		public int MobileRefreshIntervalInt {
			get
			{
				return this._storage.GetInt ("mobile_refresh_interval");
			}
			set
			{
				this._storage.SetInt ("mobile_refresh_interval", value);
			}
		}

		[JsonProperty("mobile_default_module")]
		public string MobileDefaultModule {
			get
			{
				return this._storage.GetString ("mobile_default_module");
			}
			set
			{
				this._storage.SetString ("mobile_default_module", value);
			}
		}

		[JsonProperty("allow_draft_decission_tree")]
		public bool AllowDraftDecissionTree
		{
			get
			{
				return this._storage.GetBool ("allow_draft_decission_tree");
			}
			set
			{
				this._storage.SetBool ("allow_draft_decission_tree", value);
			}
		}

		[JsonProperty("websockets_enabled")]
		public bool WebSocketsEnabled
		{
			get
			{
				return this._storage.GetBool ("websockets_enabled");
			}
			set
			{
				this._storage.SetBool ("websockets_enabled", value);
			}
		}

		public string WebViewUserAgent
		{ 
			get
            {
                // Always the constant; there is no setter and no storage key.
                return DefaultWebViewUserAgent;
			}
		}

		public string WebHomePage {
			get {
                // Each read builds the URL anew through WebUtils.PrepareAutoLogin for the home
                // target and traces it before returning.
                var url = WebUtils.PrepareAutoLogin("home");
                Mvx.Trace ("WebHomePage - final url: {0}", url);
                return url;
			}
		}

		public string MyActivitiesWeb {
			get {
                var url = WebUtils.PrepareAutoLogin("myactivities");
                Mvx.Trace ("MyActivitiesWeb - final url: {0}", url);
                return url;
			}
		}

		/// <summary>
		/// Same as MyActivitiesWeb, but the given user id is also passed to PrepareAutoLogin.
		/// </summary>
		public string MyActivitiesWebForUser(string userId)
		{
            var url = WebUtils.PrepareAutoLogin("myactivities", userId);
			Mvx.Trace ("MyActivitiesWebForUser - final url: {0}", url);
			return url;
		}

		public string ResultsWeb(string userId) {
            var url = WebUtils.PrepareAutoLogin("results", userId);
			Mvx.Trace ("Results for user - final url: {0}", url);
			return url;
		}

		[JsonProperty("registration_id")]
		public string RegistrationId
		{
			get
			{
				return this._storage.GetString ("registration_id");
			}
			set
			{
				this._storage.SetString ("registration_id", value);
			}
		}

        [JsonProperty("citizens_change")]
        public bool CitizensChange
        {
			get
			{
				return this._storage.GetBool ("citizens_change");
			}
            set
            {
				this._storage.SetBool ("citizens_change", value);
            }
        }

        [JsonProperty("message_received")]
        public string MessageReceivedSound
        {
            get
            {
                return this._storage.GetString("message_received");
            }
            set
            {
                this._storage.SetString("message_received", value);
            }
        }

        [JsonProperty("message_received_name")]
        public string MessageReceivedSoundName
        {
            get
            {
                return this._storage.GetString("message_received_name");
            }
            set
            {
                this._storage.SetString("message_received_name", value);
            }
        }

        [JsonProperty("calendar_sound")]
        public string CalendarSound
        {
            get
            {
                return this._storage.GetString("calendar_sound");
            }
            set
            {
                this._storage.SetString("calendar_sound", value);
            }
        }

        [JsonProperty("calendar_sound_name")]
        public string CalendarSoundName
        {
            get
            {
                return this._storage.GetString("calendar_sound_name");
            }
            set
            {
                this._storage.SetString("calendar_sound_name", value);
            }
        }

        [JsonProperty("call_sound")]
        public string CallSound
        {
            get
            {
                return this._storage.GetString("call_sound");
            }
            set
            {
                this._storage.SetString("call_sound", value);
            }
        }

        [JsonProperty("call_sound_name")]
        public string CallSoundName
        {
            get
            {
                return this._storage.GetString("call_sound_name");
            }
            set
            {
                this._storage.SetString("call_sound_name", value);
            }
        }

        [JsonProperty("user_mail")]
        public string UserMail
        {
            get
            {
                return this._storage.GetString("user_mail");
            }
            set
            {
                this._storage.SetString("user_mail", value);
            }
        }

        [JsonProperty("custom_measurements")]
        public string CustomMeasurements
        {
            get
            {
                return this._storage.GetString("custom_measurements");
            }
            set
            {
                this._storage.SetString("custom_measurements", value);
            }
        }

        public bool FirstRequestChromeInstall
        {
			get
			{
				return this._storage.GetBool ("chrome_install");
			}
			set
			{
				this._storage.SetBool ("chrome_install", value);
			}
		}

        public bool OldVersionWhatCitizenCanDo
        {
			get
			{
				return this._storage.GetBool ("oldversioncitizen");
			}
			set
			{
				this._storage.SetBool ("oldversioncitizen", value);
			}
		}

		public bool ResetUser
		{
			get
			{
				return this._storage.GetBool ("resetuser");
			}
			set
			{
				this._storage.SetBool ("resetuser", value);
			}
		}

        public bool VideoCallEnable
        {
			get
			{
				// The storage key is exactly videocalleanble; changing it loses stored values.
				return this._storage.GetBool ("videocalleanble");
			}
			set
			{
				this._storage.SetBool ("videocalleanble", value);
			}
		}

        /// <summary>
        /// Stored as a plain long through GetLong and SetLong, without the seconds conversion used
        /// by the DateTime properties.
        /// </summary>
        public long MobileAppStatsLastSyncTime
        {
			get
			{
				return this._storage.GetLong ("mobileappstatslastsynctime");
			}
			set
			{
				this._storage.SetLong ("mobileappstatslastsynctime", value);
			}
		}

        public void ClearData()
		{
			// What gets removed is decided by IStorage.CleanData. The video-call flag can be
			// carried across this call with BackupVideoCallSetting and RestoreVideoCallSetting.
			this._storage.CleanData ();
		}

		/// <summary>
		/// Guarda todos los datos
		/// </summary>
		public void LocalBackup(string backupPath) {

            try
            {
                // Property getters run during serialization, so the user name and password enter
                // the JSON already decrypted, and UpdateInterval is left out by its JsonIgnore.
                // The whole text is then encrypted once before writing.
                var objectSerialized = JsonConvert.SerializeObject(this);
                var file = Mvx.Resolve<IMvxFileStore>();
                var parsed = this._securityService.Encrypt(objectSerialized, Guid.NewGuid ().ToString ("N"));
                file.WriteFile(backupPath, parsed);
            }
            catch (Exception ex)
            {
                // Any failure, from serialization to writing, is swallowed, possibly with no file
                // written. It is reported only when an insights service singleton is available.
                var analyticsService = Mvx.GetSingleton<IInsightsService> ();

                if (analyticsService != null) 
                {
                    analyticsService.ReportError (ex);
                }
            }
		}

		/// <summary>
		/// Restore local settings from Backup file
		/// </summary>
		public void ReadBackup(string backupPath)
		{
			var file = Mvx.Resolve<IMvxFileStore>();
			var fileContent = string.Empty;
			// The boolean result is not checked; only the content decides what happens, and null
			// or empty content restores nothing.
			file.TryReadTextFile(backupPath, out fileContent);

            if (!string.IsNullOrEmpty(fileContent))
            {
                // Content containing a pipe is read as the plain pipe-delimited layout; anything
                // else is decrypted and read as the JSON that LocalBackup writes. Exceptions from
                // Decrypt or DeserializeCSV are not caught here.
                if (fileContent.Contains("|"))
                {
                    this.DeserializeCSV(fileContent);
                }
                else
                {
                    var deserialized = this._securityService.Decrypt(fileContent);
                    this.DeserializeJson(deserialized);
                }
            }
		}

		/// <summary>
		/// Deserialize csv file content
		/// </summary>
		/// <param name="fileContent">File content</param>
		private void DeserializeCSV(string fileContent)
		{
			// Fields are positional, indexes 0 to 41. Content with fewer than 42 fields throws
			// IndexOutOfRangeException partway, after earlier fields are already in storage, and
			// extra fields are ignored.
			var splitData = fileContent.Split ('|');

			this.DomainName = splitData [0];
			this.DomainUrl = splitData [1];
			// Goes through the setter, so a plain value here is stored encrypted with the user:
			// marker. The password at index 11 is handled the same way with pass:.
			this.UserName = splitData [2];
			this.FullName = splitData[3];

			var userId = 0;
			// TryParse sets its out value to the type default on failure, so an unparsable field
			// stores 0 or false rather than keeping the prior setting. The same holds for every
			// TryParse below.
			int.TryParse (splitData [4], out userId);
			this.UserId = userId;

			this.UserSex = splitData [5];

			var isAdmin = false;
			bool.TryParse (splitData [6], out isAdmin);
			this.IsAdmin = isAdmin;

			var consent = 0;
			int.TryParse (splitData[7], out consent);
			this.Consent = consent;

			this.CookieHeader = splitData [8];

			var languageSet = false;
			bool.TryParse (splitData [9], out languageSet);
			this.LanguageSet = languageSet;

			this.Language = splitData [10];
			this.Password = splitData [11];
			this.SyncUrl = splitData [12];

			var alarmEnabled = false;
			bool.TryParse (splitData [13], out alarmEnabled);
			this.AlarmEnabled = alarmEnabled;

            var showAllEvents = false;
            bool.TryParse(splitData[14], out showAllEvents);
            this.ShowAllEvents = showAllEvents;

            var audioIncomingMessage = false;
            bool.TryParse(splitData[15], out audioIncomingMessage);
            this.AudioIncomingMessage = audioIncomingMessage;

			var requireReloadFromServer = false;
			bool.TryParse (splitData [16], out requireReloadFromServer);
			this.RequireReloadFromServer = requireReloadFromServer;

			var badgeCount = 0;
			int.TryParse (splitData [17], out badgeCount);
			this.BadgeCount = badgeCount;

			var lastSyncDateTime=splitData [18];
			this.ServerLastSyncDateTimeString = lastSyncDateTime;

			TimeSpan timeSpanValue = new TimeSpan();
			// Parsed as TimeSpan text, so 01:30:00 stores 90 minutes. An unparsable field becomes
			// zero, which UpdateInterval then reads back as the 1440-minute default.
			TimeSpan.TryParse (splitData [19], out timeSpanValue);
			this.UpdateInterval = timeSpanValue;

			DateTime updateDate = new DateTime();
			DateTime.TryParse (splitData [20], out updateDate);
			// Index 20 goes to MobileClientLastSyncDateTime and index 21 to UpdateDate. A field
			// that fails to parse becomes DateTime.MinValue before the conversion to seconds.
			this.MobileClientLastSyncDateTime = updateDate;

			DateTime updateDateLegacy = new DateTime();
			DateTime.TryParse (splitData [21], out updateDateLegacy);
			this.UpdateDate = updateDateLegacy;

			DateTime nextScheduledIcalDownloadDate = new DateTime();
			DateTime.TryParse (splitData [22], out nextScheduledIcalDownloadDate);
			this.NextScheduledIcalDownloadDateTime = nextScheduledIcalDownloadDate;

			var domainSet = false;
			bool.TryParse (splitData [23], out domainSet);
			this.DomainSet = domainSet;

			// This layout separates modules with commas. They are turned into semicolons and
			// written straight to the modulesAvailable key, so a,b becomes a;b.
			this._storage.SetString ("modulesAvailable", splitData [24].Replace (",", ";"));
			this.FallUrl = splitData [25];
			this.DeviceDataUrl = splitData [26];

			var buttonPressedSecs = 0;
			int.TryParse (splitData [27], out buttonPressedSecs);
			this.FallModuleButtonPressedForInSecs = buttonPressedSecs;

			var alarmToSoundSecs = 0;
			int.TryParse (splitData [28], out alarmToSoundSecs);
			this.FallModuleAlarmToSoundForInSecs = alarmToSoundSecs;

			var includeGps = false;
			bool.TryParse (splitData [29], out includeGps);
			this.FallModuleIncludeGpsPosition = includeGps;

            // TryParse always sets its out value, so this MinValue start is replaced by
            // TimeSpan.Zero when parsing fails. Zero then reads back as the 10-minute default.
            TimeSpan mobileRefreshInterval = TimeSpan.MinValue;
            TimeSpan.TryParse(splitData[30], out mobileRefreshInterval);
            this.MobileRefreshInterval = mobileRefreshInterval;

			this.MobileDefaultModule = splitData [31];
			this.TreesXml = splitData [32];
			bool allowDraftDecissionTree = false;
			bool.TryParse (splitData [33], out allowDraftDecissionTree);
			this.AllowDraftDecissionTree = allowDraftDecissionTree;

			bool disableMedicine = false;
			bool.TryParse (splitData [34], out disableMedicine);
			this.DisableMedicine = disableMedicine;

			bool webSocketsEnabled = false;
			bool.TryParse (splitData [35], out webSocketsEnabled);
			this.WebSocketsEnabled = webSocketsEnabled;

			this.RegistrationId = splitData [36];

            // Sound parameters
            this.MessageReceivedSound = splitData[37];
            this.MessageReceivedSoundName = splitData [38];
            this.CalendarSound = splitData [39];
            this.CalendarSoundName = splitData [40];

			this.UserMail = splitData [41];
		}

		/// <summary>
		/// Deserializate json file content
		/// </summary>
		/// <param name="fileContent">File content</param>
		private void DeserializeJson(string fileContent)
		{
			try 
			{
			    // Each key is read in turn and written through its setter. The first exception
			    // stops the rest, so earlier values stay written and later properties keep their
			    // old settings.
			    var result = Newtonsoft.Json.Linq.JObject.Parse(fileContent);

				// Value<string> on an absent key receives a null token and throws, ending the
				// restore at that point.
				this.DomainName = result["domain_name"].Value<string>();
				this.DomainUrl = result["domain_url"].Value<string>();
				// The backup holds the decrypted user name and password, so these setters encrypt
				// them again with fresh markers.
				this.UserName = result["user_name"].Value<string>();
				this.FullName = result["full_name"].Value<string>();
				this.UserId = result["user_id"].TryValue<int>().Value;
				this.UserSex = result ["user_sex"].Value<string> ();
				this.IsAdmin = result["is_admin"].TryValue<bool>().Value;
				this.Consent = result["consent"].TryValue<int>().Value;
				this.CookieHeader = result["cookie_header"].Value<string>();

				this.LanguageSet = result["language_set"].TryValue<bool>().Value;
				this.Language = result["language"].Value<string>();
				this.Password = result["password"].Value<string>();
				this.SyncUrl = result["update_url"].Value<string>();

				this.AlarmEnabled = result["AlarmEnabled"].TryValue<bool>().Value;

                this.ShowAllEvents = result["show_all_events"].TryValue<bool>().Value;

                this.AudioIncomingMessage = result["audio_incoming_message"].TryValue<bool>().Value;

				this.RequireReloadFromServer = result["required_reload_from_server"].TryValue<bool>().Value;
		    	this.BadgeCount = result["badge_count"].TryValue<int>().Value;

				this.ServerLastSyncDateTimeString = result["server_last_sync_datetime"].Value<string>();

				// Restores the raw minutes, so a saved 0 comes back as 0 and still reads as the
				// default through UpdateInterval.
				this.UpdateIntervalMinutes = result["update_interval_minutes"].TryValue<int>().Value;
				this.MobileClientLastSyncDateTime = result["mobile_client_last_sync_date_time"].TryValue<DateTime>().Value;

				this.UpdateDate = result["update_date"].TryValue<DateTime>().Value;

				this.NextScheduledIcalDownloadDateTime = result["scheduledicaldownloaddatetime"].TryValue<DateTime>().Value;

				this.DomainSet = result["domain_set"].TryValue<bool>().Value;

				// The raw semicolon-separated module string is written as is.
				this.ModulesAvailableStr = result["modulesAvailable"].Value<string>();
				this.FallUrl = result["fall_url"].Value<string>();
				this.DeviceDataUrl = result["devicedata_url"].Value<string>();

				this.FallModuleButtonPressedForInSecs = result["fallmodule_buttonpressed"].TryValue<int>().Value;
				this.FallModuleAlarmToSoundForInSecs = result["fallmodule_alarmsoundfor"].TryValue<int>().Value;
				this.FallModuleIncludeGpsPosition = result["fallmodule_includegps"].TryValue<bool>().Value;
                
                this.MobileRefreshIntervalInt = result["mobile_refresh_interval"].TryValue<int>().Value;

				this.MobileDefaultModule = result["mobile_default_module"].Value<string>();
				this.TreesXml = result["trees_xml"].Value<string>();

				this.AllowDraftDecissionTree = result["allow_draft_decission_tree"].TryValue<bool>().Value;
				this.DisableMedicine = result["cs_disable_medicine"].TryValue<bool>().Value;
				this.WebSocketsEnabled = result["websockets_enabled"].TryValue<bool>().Value;
				this.RegistrationId = result["registration_id"].Value<string>();

                this.MessageReceivedSound = result["message_received"].Value<string>();
                this.MessageReceivedSoundName = result["message_received_name"].Value<string>();
                this.CalendarSound = result["calendar_sound"].Value<string>();
                this.CalendarSoundName = result["calendar_sound_name"].Value<string>();
                // The explicit string cast yields null for an absent key instead of throwing, so
                // these two keys may be missing without stopping the restore.
                this.CallSound = (string)result["call_sound"];
                this.CallSoundName = (string)result["call_sound_name"];

				this.UserMail = result["user_mail"].Value<string>();

				this.CitizensChange = result ["citizens_change"].TryValue<bool>().Value;

				this.CustomMeasurements = result ["custom_measurements"].Value<string> ();
			}
			catch (Exception ex)
			{
				// Reports only if an insights service is registered; otherwise the failure goes
				// unrecorded.
				if (Mvx.CanResolve<IInsightsService> ()) {
					var analytics = Mvx.GetSingleton<IInsightsService> ();
					analytics.ReportError (ex);
				}
			}
		}

        /// <summary>
        /// In-memory copy of VideoCallEnable. It stays false until BackupVideoCallSetting runs and
        /// lives only in this instance.
        /// </summary>
        private bool _videoCallEnable;
        
        public void BackupVideoCallSetting()
        {
            // Copies the stored flag into the field; it must run before anything that clears
            // storage, such as ClearData, for the value to be kept.
            _videoCallEnable = VideoCallEnable;
        }

        public void RestoreVideoCallSetting()
        {
            // Writes the saved copy back to storage; without a prior backup it writes false.
            VideoCallEnable = _videoCallEnable;
        }
		

	}
}
