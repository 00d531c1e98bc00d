// Stand-in for the care-site server: calendar, messages, measurements and citizens, answered from the in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	public partial class CareServer
	{
		// Event members the app keeps for itself (no JSON name of their own in its model).
		static readonly string[] LocalOnly = { "PostponeUsed", "NotifyTime", "AlarmAcknowledged", "Dirty", "IconParameters" };

		void AddCareRoutes()
		{
			On("POST", "calendar/sync/getChanges", SignedIn(Sync));
			On(null, "socket.io", EngineIo);
			On("GET", "acute/index/download", SignedIn(Download));
			On("GET", "images", Image);
			On("GET", "meeting", c => c.Html(200, Page("Meeting", "Meeting " + WebUtility.HtmlEncode(c.Query("join") ?? "") + ".")));
			On(null, "DecisionTree/DecisionTree/trees", SignedIn(c =>
			{
				lock (State)
					return c.Json(200, new { trees = State.Trees.Select(t => new JObject(t.Properties().Where(p => p.Name != "library"))
						{ ["library"] = t["library"]?["zip"] == null ? new JObject() : new JObject { ["zip"] = t["library"]["zip"] } }) });
			}));

			// Log reports (the app's fixed issue-tracker host, pointed here by its setting): api/v3/projects/{id}/issues.
			On("POST", "api/v3/projects", async c =>
			{
				var parts = c.Path.Split('/');
				var issue = await c.Data() as JObject;
				if (parts.Length < 5 || parts[4] != "issues") { await c.Json(404, new { message = "404 Not found" }); return; }
				if (string.IsNullOrEmpty(c.Http.Request.Headers["PRIVATE-TOKEN"])) { await c.Json(401, new { message = "401 Unauthorized" }); return; }
				if (string.IsNullOrEmpty((string)issue?["title"])) { await c.Json(400, new { message = "title is missing" }); return; }
				State.Record("Issue", c.Path, c.User, issue);
				await c.Json(201, new { id = State.UploadsOf("Issue").Count, project_id = parts[3], title = (string)issue["title"], state = "opened" });
			});

			// Messages and push registrations.
			On("POST", "message/index", SignedIn(SendMessage));
			On("POST", "message/index/read", SignedIn(c =>
			{
				int id;
				int.TryParse(new string((c.Query("id") ?? "").TakeWhile(char.IsDigit).ToArray()), out id);
				lock (State)
				{
					var m = State.Messages.FirstOrDefault(x => (int?)x["id"] == id && (int?)x["user_id"] == c.User.Id);
					if (m == null) return c.Json(404, Errors("id", "No such message: " + id));
					m["acknowledged"] = 1;
					m["date_modified"] = Now();
				}
				return c.Json(200, new { ok = true, id });
			}));
			On("POST", "message/index/insertRegistrationId", SignedIn(async c =>
			{
				var form = (JObject)await c.Data();
				var token = (string)form["registrationId"];
				if (string.IsNullOrEmpty(token)) { await c.Json(400, Errors("registrationId", "Registration id is required")); return; }
				lock (State) State.PushTokens[token] = (int?)form["userId"] ?? c.User.Id;
				await c.Json(200, new { ok = true });
			}));
			On("POST", "message/index/deleteRegistrationId", SignedIn(async c =>
			{
				var token = (string)((JObject)await c.Data())["registrationId"] ?? "";
				bool removed;
				lock (State) removed = State.PushTokens.Remove(token);
				await c.Json(200, new { ok = true, removed });
			}));

			// Measurements: device readings (JSON), COPD and pregnancy wizards (query string).
			On("POST", "DeviceData/index/create", SignedIn(async c => await SaveReadings(c, new JArray(await c.Data()))));
			On("POST", "DeviceData/index/createMany", SignedIn(async c => await SaveReadings(c, await c.Data() as JArray ?? new JArray())));
			On("GET", "measurement/index/createCOPDMeasurement", SignedIn(c => SaveWizard(c, "COPDMeasurement")));
			On("GET", "PregnancyMeasurement/index/CreatePregnancyMeasurement", SignedIn(c => SaveWizard(c, "PregnancyMeasurement")));

			// Early-detection questionnaires (staff about a citizen, or a citizen about self).
			foreach (var name in new[] { "saveBmi", "saveStoletest", "saveChange", "saveDepression", "saveNutrition", "savePainscale", "saveTobs", "saveEarlysigns" })
				On("POST", "offline/index/" + name, SignedIn(c => SaveQuestionnaire(c, name)));
			On("POST", "offline/offline/createFallRegistration", SignedIn(c => SaveQuestionnaire(c, "createFallRegistration")));

			// Citizens (staff only).
			On("POST", "offline/index/getUsers", Staff(c => c.Json(200, Citizens().Select(CitizenRow).ToList())));
			On("POST", "offline/index/getUsersProfileImageDates", Staff(c => c.Json(200, Citizens().Select(u => new { id = u.Id, profile_image_modified = u.ProfileImageModified }).ToList())));
			On("POST", "CitizenManagement/index/upload", Staff(UploadProfileImage));
			AddVideoRoutes();
		}

		static readonly string[] CanDo = { "flowers", "bed_linens", "waste", "dish", "toilet_bath", "post", "nothing" };

		// A citizen as the site lists them: what_citizen_can_do as the CSV of 1-based indices the app translates.
		JObject CitizenRow(CareUser u)
		{
			var b = Baseline(u);
			var can = b["what_citizen_can_do"] as JArray;
			if (can != null)
				b["what_citizen_can_do"] = can.Count == 0 ? null : string.Join(",", can.Select(x => Array.IndexOf(CanDo, (string)x) + 1));
			return b;
		}

		static object Errors(string field, string message)
		{
			return new { errors = new Dictionary<string, string[]> { { field, new[] { message } } } };
		}

		static Func<Call, Task> SignedIn(Func<Call, Task> handler)
		{
			return c => c.User == null ? c.NotSignedIn() : handler(c);
		}

		static Func<Call, Task> Staff(Func<Call, Task> handler)
		{
			return c => c.User == null ? c.NotSignedIn() : !c.User.IsAdmin ? c.Json(403, Errors("user", "Staff only")) : handler(c);
		}

		List<CareUser> Citizens()
		{
			lock (State) return State.Users.Where(u => !u.IsAdmin && u.Baseline != null).ToList();
		}

		static int NextId(IEnumerable<JObject> items, string key)
		{
			return items.Select(x => (int?)x[key] ?? 0).DefaultIfEmpty(0).Max() + 1;
		}

		// Calendar sync: applies the app's changed events and to-do items, then answers what changed since server_sync_time.
		async Task Sync(Call c)
		{
			var form = (JObject)await c.Data();
			var since = (string)form["server_sync_time"] ?? "";
			var data = ParseJson((string)form["data"] ?? "{}") as JObject ?? new JObject();
			var user = c.User;
			var now = Now();
			State.Record("CalendarSync", c.Path, user, data);
			JObject reply;
			lock (State)
			{
				foreach (var e in (data["events"] as JArray ?? new JArray()).OfType<JObject>())
				{
					var stored = State.Events.FirstOrDefault(x => (int?)x["Id"] == (int?)e["Id"] && (int?)x["userid"] == user.Id);
					if (stored == null)
					{
						stored = new JObject(e.Properties().Where(p => !LocalOnly.Contains(p.Name)));
						if (((int?)e["Id"] ?? 0) <= 0) stored["Id"] = NextId(State.Events, "Id");
						State.Events.Add(stored);
					}
					else
						foreach (var p in e.Properties().Where(p => stored[p.Name] != null))
							stored[p.Name] = p.Value;
					stored["userid"] = user.Id;
					stored["date_modified"] = now;
				}
				foreach (var i in (data["todolist_items"] as JArray ?? new JArray()).OfType<JObject>())
				{
					var stored = State.TodoListItems.FirstOrDefault(x => (int?)x["id"] == (int?)i["id"]);
					if (stored == null) continue;
					foreach (var p in i.Properties().Where(p => stored[p.Name] != null))
						stored[p.Name] = p.Value;
					stored["date_modified"] = now;
				}

				Func<JObject, bool> mine = x => x["user_id"] == null || (int?)x["user_id"] == user.Id;
				Func<JObject, bool> changed = x => string.CompareOrdinal((string)x["date_modified"] ?? "", since) >= 0;
				var eventIds = State.Events.Where(x => (int?)x["userid"] == user.Id).Select(x => (int)x["Id"]).ToList();
				var relations = State.EventTodoLists.Where(x => eventIds.Contains((int?)x["event_id"] ?? 0)).ToList();
				var listIds = relations.Select(x => (int?)x["todolist_id"] ?? 0).ToList();
				reply = new JObject
				{
					["events"] = new JArray(State.Events.Where(x => (int?)x["userid"] == user.Id && changed(x)).Select(x => x.DeepClone())),
					["calendar_relate_todolist"] = new JArray(relations.Select(x => x.DeepClone())),
					["todolist"] = new JArray(State.TodoLists.Where(x => listIds.Contains((int?)x["id"] ?? 0) && changed(x)).Select(x => x.DeepClone())),
					["todolist_items"] = new JArray(State.TodoListItems.Where(x => listIds.Contains((int?)x["todolist_id"] ?? 0) && changed(x)).Select(x => x.DeepClone())),
					["deleted_events"] = new JArray(State.DeletedEvents.Where(x => (int?)x["userid"] == user.Id && changed(x)).Select(x => (int)x["Id"])),
					["server_sync_time"] = now,
					["anxiety_files"] = new JArray(State.AnxietyFiles.Where(mine).Select(f => new JObject(((JObject)f).Properties().Where(p => p.Name != "content_base64")))),
					["messages"] = new JArray(State.Messages.Where(x => (int?)x["user_id"] == user.Id && changed(x)).Select(x => x.DeepClone())),
					["wizards"] = ParseJson(new JArray(State.Wizards.Where(mine)).ToString().Replace("{base}", BaseUrl))
				};
			}
			await c.Json(200, new { data = reply });
		}

		// acute/index/download/id/{id}/guid/{guid}: an audio/PDF file of the anxiety list.
		Task Download(Call c)
		{
			var parts = c.Path.Split('/');
			var guid = parts.Length > 6 ? parts[6] : "";
			JObject file;
			lock (State) file = State.AnxietyFiles.FirstOrDefault(f => (string)f["guid"] == guid);
			if (file == null) return c.Json(404, Errors("guid", "No such file"));
			var content = (string)file["content_base64"];
			var bytes = content != null ? Convert.FromBase64String(content) : Encoding.UTF8.GetBytes("Stand-in file " + (string)file["filename"]);
			return c.Send(200, ((string)file["filename"] ?? "").EndsWith(".pdf") ? "application/pdf" : "audio/mpeg", bytes);
		}

		// images/...: uploaded profile photos, else a 1x1 PNG (with Content-Length; fetched without cookies).
		Task Image(Call c)
		{
			var parts = c.Path.Split('/');
			int id;
			if (parts.Length > 3 && parts[1] == "profile" && int.TryParse(Path.GetFileNameWithoutExtension(parts[3]), out id))
			{
				var photo = State.FindUser(id)?.ProfileImage;
				if (photo != null) return c.Send(200, "image/jpeg", photo);
			}
			return c.Send(200, "image/png", Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
		}

		// message/index: a reply/message (SentMessage) to each user id in "to"; they get it at their next sync.
		async Task SendMessage(Call c)
		{
			var data = await c.Data() as JObject;
			var to = (data?["to"] as JArray)?.Select(t => (int?)t ?? 0).ToList() ?? new List<int>();
			if (string.IsNullOrEmpty((string)data?["message"]) || to.Count == 0 || to.Any(id => State.FindUser(id) == null))
			{
				await c.Json(400, Errors("to", "A message text and known recipients are required"));
				return;
			}
			State.Record("Message", c.Path, c.User, data);
			var ids = new List<int>();
			lock (State)
				foreach (var id in to)
				{
					var m = new JObject
					{
						["id"] = NextId(State.Messages, "id"), ["user_id"] = id, ["senttime"] = Now(), ["sender"] = FullName(c.User),
						["sender_id"] = c.User.Id, ["message"] = (string)data["message"], ["acknowledged"] = 0, ["date_modified"] = Now()
					};
					State.Messages.Add(m);
					ids.Add((int)m["id"]);
				}
			await c.Json(200, new { ok = true, ids });
		}

		async Task SaveReadings(Call c, JArray readings)
		{
			var bad = readings.FirstOrDefault(r => !(r is JObject) || string.IsNullOrEmpty((string)r["type"]) || r["value"] == null || r["value"].Type == JTokenType.Null);
			if (bad != null || readings.Count == 0)
			{
				await c.Json(400, Errors("value", "Each reading needs a type and a value"));
				return;
			}
			foreach (var r in readings)
				State.Record("DeviceData", c.Path, c.User, r);
			await c.Json(200, new { ok = true, saved = readings.Count });
		}

		async Task SaveWizard(Call c, string kind)
		{
			var data = (JObject)await c.Data();
			var forUser = (string)data["for_user"];
			int id;
			if (!string.IsNullOrEmpty(forUser) && (!int.TryParse(forUser, out id) || State.FindUser(id) == null))
			{
				await c.Json(200, new { code = 1, message = "Unknown citizen: " + forUser });
				return;
			}
			State.Record(kind, c.Path, c.User, data);
			await c.Json(200, new { code = 0, message = "Saved for " + FullName(ForUser(c, data)) });
		}

		CareUser ForUser(Call c, JObject data)
		{
			int id;
			return int.TryParse((string)data["for_user"], out id) ? State.FindUser(id) ?? c.User : c.User;
		}

		// The questionnaire comes back as sent, with the colour it gave and the messages the app shows.
		async Task SaveQuestionnaire(Call c, string kind)
		{
			var data = await c.Data() as JObject;
			if (data == null)
			{
				await c.Json(400, Errors("data", "A JSON object is required"));
				return;
			}
			var citizen = ForUser(c, data);
			State.Record(kind, c.Path, c.User, data);
			int score;
			var color = Triage(kind, data, citizen.Baseline, out score);
			if (kind == "saveChange" && citizen.Baseline != null)
				lock (State)
					foreach (var p in data.Properties().Where(p => p.Value.Type != JTokenType.Null && !new[] { "for_user", "messages", "color", "comment" }.Contains(p.Name)))
						citizen.Baseline[p.Name] = p.Value.Type == JTokenType.Array ? p.Value : (JToken)p.Value.ToString();
			var text = "Saved for " + FullName(citizen) + (kind == "saveBmi" ? "" : ": score " + score + ", " + color);
			var reply = (JObject)data.DeepClone();
			reply["color"] = color;
			if (kind == "savePainscale")
				reply["messages"] = new JArray(new JObject { ["color"] = color, ["name"] = FullName(citizen), ["message"] = text, ["customMessage"] = "" });
			else if (kind == "createFallRegistration")
				reply["message"] = text;
			else
				reply["messages"] = new JArray(text);
			if (kind == "saveChange" && citizen.Baseline != null) lock (State) citizen.Baseline["state_color"] = color;
			await c.Json(200, reply);
		}

		// The triage colour from a score of what was answered: red at or above the form's second limit, yellow at or above its first.
		static string Triage(string kind, JObject data, JObject baseline, out int score)
		{
			Func<JToken, double> number = v => { double d; return v is JValue && double.TryParse((string)v, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0; };
			Func<string, int> num = name => (int)Math.Round(number(data[name]));
			Func<JProperty, bool> answer = p => p.Value.Type != JTokenType.Null && p.Value.Type != JTokenType.Array && !p.Name.EndsWith("comment") && !new[] { "for_user", "color", "messages", "message", "saved", "submitted" }.Contains(p.Name);
			var answers = data.Properties().Where(answer).ToList();
			int yellow = 1, red = 3;
			switch (kind)
			{
				case "saveStoletest": // fewer rises in 30 seconds, more risk
					var rises = num("counter");
					score = rises < 8 ? 2 : rises < 12 ? 1 : 0; red = 2; break;
				case "saveTobs": // early-warning points of each vital sign
					var t = number(data["temperature"]);
					int bp = num("systolic_blood_pressure"), pulse = num("pulse"), resp = num("respiration");
					score = (bp <= 90 ? 3 : bp <= 100 ? 2 : bp <= 110 ? 1 : 0) + (pulse <= 40 || pulse >= 131 ? 3 : pulse >= 111 ? 2 : pulse <= 50 || pulse >= 91 ? 1 : 0)
						+ (resp <= 8 || resp >= 25 ? 3 : resp >= 21 ? 2 : resp <= 11 ? 1 : 0) + (t <= 35 ? 3 : t >= 39.1 ? 2 : t <= 36 || t >= 38.1 ? 1 : 0)
						+ ((string)data["awareness"] == "Habitual" ? 0 : 3);
					red = 5; break;
				case "savePainscale": // the strongest pain point
					score = (data["painpoints"] as JArray ?? new JArray()).Select(p => (int?)p["level"] ?? 0).DefaultIfEmpty(0).Max(); yellow = 4; red = 7; break;
				case "saveDepression": // a depressive answer (1 = yes, 0 = no) counts
					score = answers.Count(p => (string)p.Value == (p.Name == "satisfied_with_life" ? "0" : "1")); red = 2; break;
				case "saveEarlysigns": // each sign seen (1 = yes)
					score = answers.Count(p => (string)p.Value == "1"); break;
				case "saveChange": // each answer at its worst (3) or worse than the citizen's baseline (both as the app sends them: 1 best)
					score = answers.Count(p => number(p.Value) >= 3 || number(baseline?[p.Name]) >= 1 && number(p.Value) > number(baseline[p.Name])); break;
				case "saveNutrition": // each answer past the first (best) one
					score = answers.Count(p => num(p.Name) > 1); break;
				case "createFallRegistration": // a fall needs attention; each risk answered yes adds
					score = 1 + answers.Count(p => (string)p.Value == "yes"); red = 3; break;
				default:
					score = 0; break;
			}
			return score >= red ? "red" : score >= yellow ? "yellow" : "green";
		}

		// CitizenManagement/index/upload/{userId}: multipart part "qqfile" becomes the citizen's profile photo.
		async Task UploadProfileImage(Call c)
		{
			var parts = c.Path.Split('/');
			int id;
			var citizen = parts.Length > 3 && int.TryParse(parts[3], out id) ? State.FindUser(id) : null;
			var file = c.Http.Request.HasFormContentType ? (await c.Http.Request.ReadFormAsync()).Files["qqfile"] : null;
			if (citizen == null || file == null)
			{
				await c.Json(400, Errors("qqfile", "A known citizen and an image file are required"));
				return;
			}
			using (var ms = new MemoryStream())
			{
				await file.CopyToAsync(ms);
				lock (State)
				{
					citizen.ProfileImage = ms.ToArray();
					citizen.ProfileImageModified = DateTime.Now;
				}
			}
			State.Record("ProfileImage", c.Path, c.User, new JObject { ["user_id"] = citizen.Id, ["filename"] = file.FileName, ["length"] = file.Length });
			await c.Json(200, new { success = true });
		}
	}
}
