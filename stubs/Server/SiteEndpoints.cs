// Stand-in for the care-site server: site list, sign-in (plain login form, not a real SAML IdP), signed-in user, versions.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	public partial class CareServer
	{
		const string LoginPage = "simplesaml/module.php/core/loginuserpass.php";

		void AddRoutes()
		{
			// Site list (fixed host in the app, pointed here by its setting): every site entry is this server.
			On(null, "sites.json", c => c.Json(200, new
			{
				caresites = new[] { new { name = State.SiteName, siteurl = BaseUrl, icalurl = BaseUrl + "calendar/sync/getChanges" } }
			}));

			// Sign-in: user/login hands out an AuthState and redirects to the form; the form posts back here.
			On("GET", "user/login", c => c.Redirect(LoginPage + "?AuthState=" + Uri.EscapeDataString(NewAuthState(c.Query("ReturnTo") ?? BaseUrl))));
			// A GET with no AuthState is given a freshly minted one here, whereas SimpleSAMLphp's
			// loginuserpass page rejects a request that lacks the AuthState parameter.
			On("GET", LoginPage, c => c.Html(200, LoginForm(c.Query("AuthState") ?? NewAuthState(BaseUrl), null)));
			On("POST", LoginPage, SignIn);
			On("GET", "site/autologin", AutoLogin);
			On("GET", "", c => c.Html(200, Page("Care portal", c.User == null ? "Not signed in." : "Signed in as " + WebUtility.HtmlEncode(FullName(c.User)) + ".")));
			On("GET", "licenseAgreement.htm", c => c.Html(200, Page("Licence agreement", "Licence agreement of " + WebUtility.HtmlEncode(State.SiteName) + ".")));

			On(null, "site/LoggedInUser", c => c.User == null ? c.NotSignedIn() : c.Json(200, LoggedInUser(c.User)));
			On(null, "offline/index/isLogedIn", c =>
			{
				var u = c.User;
				return c.Json(200, new
				{
					user = new
					{
						id = u?.Id ?? 0, username = u?.UserName ?? "", fullname = u == null ? "" : FullName(u),
						isGuest = u == null, isAdmin = u?.IsAdmin ?? false, language = u?.Language ?? "da"
					}
				});
			});

			// Versions and updates.
			On(null, "version.txt", c => c.Json(200, new { branch = State.Branch, SHA = State.Sha, revision_commit_time = State.RevisionCommitTime }));
			On(null, "apps/version.json", c => c.Json(200, new { build = State.AppBuild, version = State.AppVersion }));
			On(null, "forcedUpdates.json", c => c.Json(200, State.ForcedUpdates));
			// The package of each published version (the site's app_version, each forced update's 3.0.{updateTo}):
			// a blank placeholder of the size a small package has, so a download shows its progress.
			On("GET", "apps", c =>
			{
				var name = c.Path.Split('/').Last();
				var published = State.ForcedUpdates.Select(f => "3.0." + (string)f["updateTo"]).Append(State.AppVersion);
				return name.EndsWith(".apk") && published.Contains(name.Substring(0, name.Length - 4))
					? c.Send(200, "application/vnd.android.package-archive", new byte[256 * 1024])
					: c.Json(404, new { errors = new { path = new[] { "No such package: " + name } } });
			});
			On("POST", "site/InsertMobileAppVersion", async c =>
			{
				if (c.User == null) { await c.NotSignedIn(); return; }
				State.Record("MobileAppVersion", c.Path, c.User, await c.Data());
				await c.Json(200, new { ok = true });
			});

			AddCareRoutes();
		}

		string NewAuthState(string returnTo)
		{
			var id = "_" + Guid.NewGuid().ToString("N");
			lock (State) State.PendingAuthStates[id] = returnTo;
			return id + ":" + returnTo;
		}

		async Task SignIn(Call c)
		{
			var form = (JObject)await c.Data();
			var userName = (string)form["username"];
			var password = (string)form["password"];
			var authState = ((string)form["AuthState"] ?? "").Split(':')[0];
			string returnTo;
			lock (State)
				if (State.PendingAuthStates.TryGetValue(authState, out returnTo))
					State.PendingAuthStates.Remove(authState);
			// A posted AuthState that is not pending yields a new form with an expiry message
			// here, where SimpleSAMLphp instead fails with a lost-state error.
			if (returnTo == null)
			{
				await c.Html(200, LoginForm(NewAuthState(BaseUrl), "Your sign-in has expired. Please sign in again."));
				return;
			}
			var user = State.FindUser(userName ?? "");
			if (user == null || user.Password != password)
			{
				lock (State) State.PendingAuthStates[authState] = returnTo;
				await c.Html(200, LoginForm(authState + ":" + returnTo, "Incorrect username or password."));
				return;
			}
			var session = new CareSession { SessionId = Guid.NewGuid().ToString("N"), AuthToken = "_" + Guid.NewGuid().ToString("N"), User = user };
			lock (State) State.Sessions[session.SessionId] = session;
			c.SetCookie("PHPSESSID", session.SessionId);
			c.SetCookie("SimpleSAMLAuthToken", session.AuthToken);
			await c.Redirect(returnTo);
		}

		// site/autologin?SimpleSAMLAuthToken=..&PHPSESSID=..[&contextUserId][&module]&targetUrl=..: the web portal's way in.
		Task AutoLogin(Call c)
		{
			var target = c.Query("targetUrl") ?? BaseUrl;
			CareSession s;
			lock (State)
				State.Sessions.TryGetValue(c.Query("PHPSESSID") ?? "", out s);
			if (s == null || s.AuthToken != c.Query("SimpleSAMLAuthToken"))
				return c.Redirect("user/login?ReturnTo=" + Uri.EscapeDataString(target));
			c.SetCookie("PHPSESSID", s.SessionId);
			c.SetCookie("SimpleSAMLAuthToken", s.AuthToken);
			// The module's page for the signed-in user, or for the citizen staff name in contextUserId.
			var module = c.Query("module");
			var user = s.User;
			var context = c.Query("contextUserId");
			if (!string.IsNullOrEmpty(context))
			{
				int id;
				user = int.TryParse(context, out id) ? State.FindUser(id) : null;
				if (user == null) return c.Html(404, Page("Not found", "No such user: " + WebUtility.HtmlEncode(context) + "."));
				if (user != s.User && !s.User.IsAdmin) return c.Html(403, Page("Forbidden", "Only staff may see another user's pages."));
			}
			string title;
			if (module == null) return c.Redirect(target);
			if (!ModulePages.TryGetValue(module, out title)) return c.Html(404, Page("Not found", "No such module: " + WebUtility.HtmlEncode(module) + "."));
			return c.Html(200, Page(title + " - " + WebUtility.HtmlEncode(FullName(user)), user == s.User ? "" : "Shown to " + WebUtility.HtmlEncode(FullName(s.User)) + "."));
		}

		static readonly System.Collections.Generic.Dictionary<string, string> ModulePages = new System.Collections.Generic.Dictionary<string, string>
		{
			["home"] = "Web portal", ["myactivities"] = "My activities", ["results"] = "Results"
		};

		string LoginForm(string authState, string error)
		{
			return Page("Sign in",
				(error == null ? "" : "<p class=\"error\" id=\"error\">" + WebUtility.HtmlEncode(error) + "</p>") +
				"<form method=\"post\" action=\"" + BaseUrl + LoginPage + "?\">" +
				"<input type=\"text\" name=\"username\" id=\"username\"/>" +
				"<input type=\"password\" name=\"password\" id=\"password\"/>" +
				"<input type=\"hidden\" name=\"AuthState\" value=\"" + WebUtility.HtmlEncode(authState) + "\"/>" +
				"<input type=\"submit\" value=\"Login\"/></form>");
		}

		static string Page(string title, string body)
		{
			return "<!DOCTYPE html><html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>";
		}

		static string FullName(CareUser u)
		{
			return string.IsNullOrWhiteSpace(u.FullName) ? (u.FirstName + " " + u.LastName).Trim() : u.FullName;
		}

		JObject Baseline(CareUser u)
		{
			if (u.Baseline == null) return null;
			var b = (JObject)u.Baseline.DeepClone();
			b["id"] = u.Id;
			b["fullname"] = b["fullname"] ?? FullName(u);
			b["sex"] = b["sex"] ?? u.Sex;
			b["profile_image_modified"] = u.ProfileImageModified?.ToString("yyyy-MM-dd HH:mm:ss");
			return b;
		}

		// The shape of LoggedInUserResult in the app's Model/Lin.
		object LoggedInUser(CareUser u)
		{
			return new
			{
				app = new
				{
					mobile_enabled_module = u.Modules,
					mobile_refresh_interval = u.RefreshInterval,
					mobile_default_module = u.DefaultModule ?? u.Modules.FirstOrDefault(),
					cs_disable_medicine = u.DisableMedicine
				},
				user = new
				{
					id = u.Id, username = u.UserName, first_name = u.FirstName, last_name = u.LastName, user_fullname = FullName(u),
					email = u.Email, admin = u.IsAdmin, consent = u.Consent, manage_users = u.IsAdmin ? "1" : "0"
				},
				context_user_name = FullName(u),
				baseURL = BaseUrl,
				sex = u.Sex == "male" ? "male" : "female",
				userbaseline = new { changeschema = Baseline(u) }
			};
		}
	}
}
