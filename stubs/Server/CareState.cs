// Stand-in for the care-site server: what the site holds in memory - seeded users, sessions and what the app uploads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	/// <summary>A user of the site as the seed file gives it (citizen or staff).</summary>
	public class CareUser
	{
		[JsonProperty("id")] public int Id { get; set; }
		[JsonProperty("username")] public string UserName { get; set; }
		[JsonProperty("password")] public string Password { get; set; }
		[JsonProperty("first_name")] public string FirstName { get; set; }
		[JsonProperty("last_name")] public string LastName { get; set; }
		[JsonProperty("fullname")] public string FullName { get; set; }
		[JsonProperty("email")] public string Email { get; set; }
		[JsonProperty("admin")] public bool IsAdmin { get; set; }
		[JsonProperty("consent")] public int Consent { get; set; }
		[JsonProperty("sex")] public string Sex { get; set; }
		[JsonProperty("language")] public string Language { get; set; }
		/// <summary>Module identifiers the app's module menu reads (mobile_enabled_module).</summary>
		[JsonProperty("modules")] public List<string> Modules { get; set; } = new List<string>();
		[JsonProperty("refresh_interval")] public int RefreshInterval { get; set; } = 10;
		[JsonProperty("default_module")] public string DefaultModule { get; set; }
		[JsonProperty("disable_medicine")] public bool DisableMedicine { get; set; }
		/// <summary>The citizen's baseline record (UserBaseline fields); updated by saveChange uploads.</summary>
		[JsonProperty("baseline")] public JObject Baseline { get; set; }
		/// <summary>Profile image bytes (uploaded by staff), served at images/profile/40X40/{id}.jpg.</summary>
		[JsonIgnore] public byte[] ProfileImage { get; set; }
		[JsonIgnore] public DateTime? ProfileImageModified { get; set; }
	}

	/// <summary>A signed-in session: the two cookies the app carries and the user they belong to.</summary>
	public class CareSession
	{
		public string SessionId { get; set; }
		public string AuthToken { get; set; }
		public CareUser User { get; set; }
	}

	/// <summary>One thing the app sent: which endpoint, for which signed-in user, and the data (JSON body, form or query).</summary>
	public class Upload
	{
		public string Kind { get; set; }
		public string Path { get; set; }
		public int? UserId { get; set; }
		public JToken Data { get; set; }
		public DateTime At { get; set; }
	}

	/// <summary>The whole in-memory state. Lock on it (or use the helpers) when reading while the server runs.</summary>
	public class CareState
	{
		public string SiteName { get; set; } = "Local care site";
		public string Branch { get; set; } = "stand-in";
		public string Sha { get; set; } = "0000000";
		public string RevisionCommitTime { get; set; } = "2017-06-01 12:00:00";
		/// <summary>apps/version.json: 0 means "no newer app".</summary>
		public int AppBuild { get; set; }
		public string AppVersion { get; set; } = "0";
		/// <summary>forcedUpdates.json: entries {relevantForBuild, updateTo}; empty means none.</summary>
		public JArray ForcedUpdates { get; set; } = new JArray();

		public List<CareUser> Users { get; } = new List<CareUser>();
		public Dictionary<string, CareSession> Sessions { get; } = new Dictionary<string, CareSession>();
		/// <summary>AuthState ids handed out by user/login, with the URL to return to after sign-in.</summary>
		public Dictionary<string, string> PendingAuthStates { get; } = new Dictionary<string, string>();
		public List<Upload> Uploads { get; } = new List<Upload>();

		// Calendar and content of the site (seeded, changed by the app's sync and uploads).
		public List<JObject> Events { get; } = new List<JObject>();
		public List<JObject> TodoLists { get; } = new List<JObject>();
		public List<JObject> TodoListItems { get; } = new List<JObject>();
		public List<JObject> EventTodoLists { get; } = new List<JObject>();
		public List<JObject> DeletedEvents { get; } = new List<JObject>();
		public List<JObject> Messages { get; } = new List<JObject>();
		public List<JObject> AnxietyFiles { get; } = new List<JObject>();
		public List<JObject> Wizards { get; } = new List<JObject>();
		public List<JObject> Trees { get; } = new List<JObject>();
		/// <summary>Push registrations: registration id -> user id.</summary>
		public Dictionary<string, int> PushTokens { get; } = new Dictionary<string, int>();

		public CareUser FindUser(string userName) { lock (this) return Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase)); }
		public CareUser FindUser(int id) { lock (this) return Users.FirstOrDefault(u => u.Id == id); }
		public List<Upload> UploadsOf(string kind) { lock (this) return Uploads.Where(u => u.Kind == kind).ToList(); }

		/// <summary>Deletes an event on the site side; the owner's app drops it at its next sync (deleted_events).</summary>
		public void DeleteEvent(int id)
		{
			lock (this)
				foreach (var e in Events.Where(e => (int?)e["Id"] == id).ToList())
				{
					Events.Remove(e);
					DeletedEvents.Add(new JObject { ["Id"] = id, ["userid"] = e["userid"], ["date_modified"] = CareServer.Now() });
				}
		}

		public void Record(string kind, string path, CareUser user, JToken data)
		{
			lock (this) Uploads.Add(new Upload { Kind = kind, Path = path, UserId = user?.Id, Data = data, At = DateTime.Now });
		}

		/// <summary>"today 10:00", "today+1 09:00" or "now+5" (minutes) in the seed: a date relative to the server's start.
		/// A "now" time past midnight is kept at today's last second, so today's events stay today late in the evening.</summary>
		static string ResolveToday(string value)
		{
			if (value.StartsWith("now"))
			{
				var at = DateTime.Now.AddMinutes(value.Length > 3 ? int.Parse(value.Substring(3)) : 0);
				return (at.Date > DateTime.Today ? DateTime.Today.AddDays(1).AddSeconds(-1) : at).ToString("yyyy-MM-dd HH:mm:ss");
			}
			var parts = value.Split(' ');
			var days = parts[0].Length > 5 ? int.Parse(parts[0].Substring(5)) : 0;
			var time = parts.Length > 1 ? TimeSpan.Parse(parts[1]) : TimeSpan.Zero;
			return (DateTime.Today.AddDays(days) + time).ToString("yyyy-MM-dd HH:mm:ss");
		}

		/// <summary>A decision tree's library as the app wants it: a base64 ZIP of the seed's {"file name": "text"}.</summary>
		static string Zip(JObject files)
		{
			using (var ms = new MemoryStream())
			{
				using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create))
					foreach (var f in files.Properties())
						using (var w = new StreamWriter(zip.CreateEntry(f.Name).Open()))
							w.Write((string)f.Value);
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		/// <summary>Reads a seed file: {"site":{...}, "users":[...], "events":[...], "messages":[...], ...}.</summary>
		public static CareState Load(string seedPath)
		{
			var state = new CareState();
			var seed = (JObject)CareServer.ParseJson(File.ReadAllText(seedPath));
			var site = seed["site"] as JObject;
			if (site != null)
			{
				state.SiteName = (string)site["name"] ?? state.SiteName;
				state.Branch = (string)site["branch"] ?? state.Branch;
				state.Sha = (string)site["SHA"] ?? state.Sha;
				state.RevisionCommitTime = (string)site["revision_commit_time"] ?? state.RevisionCommitTime;
				state.AppBuild = (int?)site["app_build"] ?? 0;
				state.AppVersion = (string)site["app_version"] ?? state.AppVersion;
				state.ForcedUpdates = site["forced_updates"] as JArray ?? new JArray();
			}
			foreach (var u in seed["users"] ?? new JArray())
				state.Users.Add(u.ToObject<CareUser>());
			void Fill(string key, List<JObject> into)
			{
				foreach (var o in (seed[key] as JArray ?? new JArray()).OfType<JObject>())
				{
					foreach (var p in o.Properties().Where(p => p.Value.Type == JTokenType.String && (((string)p.Value).StartsWith("today") || System.Text.RegularExpressions.Regex.IsMatch((string)p.Value, @"^now([+-]\d+)?$"))).ToList())
						p.Value = ResolveToday((string)p.Value);
					if (o["date_modified"] == null && key != "calendar_relate_todolist") o["date_modified"] = CareServer.Now();
					into.Add(o);
				}
			}
			Fill("events", state.Events);
			Fill("todolist", state.TodoLists);
			Fill("todolist_items", state.TodoListItems);
			Fill("calendar_relate_todolist", state.EventTodoLists);
			Fill("messages", state.Messages);
			Fill("anxiety_files", state.AnxietyFiles);
			Fill("wizards", state.Wizards);
			Fill("trees", state.Trees);
			foreach (var files in state.Trees.Select(t => t["library"]?["files"] as JObject).Where(f => f != null))
				((JObject)files.Parent.Parent)["zip"] = Zip(files);
			return state;
		}
	}
}
