// Stand-in for the care-site server: the host on 127.0.0.1, routing by path prefix, and the reply helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CareSite
{
	/// <summary>
	/// The running site. <c>CareServer.Start(port: 0)</c> binds 127.0.0.1 on a free port, seeded from seed.json beside the
	/// assembly; <see cref="BaseUrl"/> is the site URL the app uses (ends with '/'), <see cref="State"/> what it holds.
	/// </summary>
	public partial class CareServer : IDisposable
	{
		readonly WebApplication _app;
		readonly List<Route> _routes = new List<Route>();

		public CareState State { get; }
		public string BaseUrl { get; }
		public int Port { get; }
		/// <summary>Each request as "METHOD path -> status" (for a person watching the console).</summary>
		public Action<string> Log { get; set; }

		public static string DefaultSeedPath =>
			Path.Combine(Path.GetDirectoryName(typeof(CareServer).Assembly.Location) ?? ".", "seed.json");

		public static CareServer Start(int port = 0, string seedPath = null, Action<string> log = null)
		{
			return new CareServer(CareState.Load(seedPath ?? DefaultSeedPath), port, log);
		}

		CareServer(CareState state, int port, Action<string> log)
		{
			State = state;
			Log = log;
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
			builder.Logging.ClearProviders();
			builder.WebHost.UseKestrel(k => k.Listen(IPAddress.Loopback, port));
			_app = builder.Build();
			AddRoutes();
			_app.UseWebSockets();
			_app.Run(Dispatch);
			_app.StartAsync().GetAwaiter().GetResult();
			Port = new Uri(_app.Urls.First()).Port;
			BaseUrl = "http://127.0.0.1:" + Port + "/";
		}

		/// <summary>Blocks until the process is asked to stop (Ctrl+C or SIGTERM).</summary>
		public void WaitForShutdown()
		{
			_app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();
		}

		public void Dispose()
		{
			List<EioClient> clients;
			lock (_eio) clients = _eio.Values.ToList();
			foreach (var client in clients)
			{
				// socket.io connections end now: a poll or a websocket would otherwise hold the stop for its whole wait
				Close(client);
				try { client.Ws?.Abort(); }
				catch (Exception e) when (e is ObjectDisposedException || e is NullReferenceException) { } // the client closed it meanwhile: its request (and ASP.NET's context) has ended
			}
			_app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)_app).Dispose();
		}

		class Route
		{
			public string Method;
			public string Prefix;
			public Func<Call, Task> Handler;
		}

		/// <summary>Adds a route; method null = any. Longest matching prefix wins; extra trailing segments are ignored.</summary>
		void On(string method, string prefix, Func<Call, Task> handler)
		{
			_routes.Add(new Route { Method = method, Prefix = prefix.Trim('/'), Handler = handler });
		}

		void On(string method, string prefix, Action<Call> handler)
		{
			On(method, prefix, c => { handler(c); return Task.CompletedTask; });
		}

		async Task Dispatch(HttpContext ctx)
		{
			var call = new Call(this, ctx);
			try
			{
				var route = _routes
					.Where(r => (r.Method == null || r.Method == ctx.Request.Method) &&
						(r.Prefix.Length == 0 ? call.Path.Length == 0 :
							call.Path.Equals(r.Prefix, StringComparison.OrdinalIgnoreCase) ||
							call.Path.StartsWith(r.Prefix + "/", StringComparison.OrdinalIgnoreCase)))
					.OrderByDescending(r => r.Prefix.Length).FirstOrDefault();
				if (route == null)
					await call.Json(404, new { errors = new { path = new[] { "Not found: " + call.Path } } });
				else
					await route.Handler(call);
			}
			catch (Exception ex)
			{
				if (!ctx.Response.HasStarted)
					await call.Json(500, new { errors = new { server = new[] { ex.Message } } });
			}
			Log?.Invoke(ctx.Request.Method + " /" + call.Path + ctx.Request.QueryString + " -> " + ctx.Response.StatusCode);
		}

		public static JToken ParseJson(string text)
		{
			using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
				return JToken.ReadFrom(reader);
		}

		/// <summary>The server clock in the site's date format.</summary>
		public static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

		/// <summary>One request: its normalised path, the signed-in user (by cookies) and reply helpers.</summary>
		public class Call
		{
			public CareServer Server { get; }
			public HttpContext Http { get; }
			/// <summary>Path without the leading '/', doubled slashes collapsed.</summary>
			public string Path { get; }

			public Call(CareServer server, HttpContext http)
			{
				Server = server;
				Http = http;
				var p = http.Request.Path.Value ?? "";
				while (p.Contains("//")) p = p.Replace("//", "/");
				Path = p.Trim('/');
			}

			public CareState State => Server.State;

			/// <summary>The session the request's PHPSESSID and SimpleSAMLAuthToken cookies prove, or null.</summary>
			public CareSession Session
			{
				get
				{
					var sid = Http.Request.Cookies["PHPSESSID"];
					var token = Http.Request.Cookies["SimpleSAMLAuthToken"];
					CareSession s;
					lock (State)
						return sid != null && State.Sessions.TryGetValue(sid, out s) && s.AuthToken == token ? s : null;
				}
			}

			public CareUser User => Session?.User;

			public string Query(string name)
			{
				var v = Http.Request.Query[name];
				return v.Count == 0 ? null : v[0];
			}

			/// <summary>The request data: a JSON body as it is, or form fields (and query parameters) as an object.</summary>
			public async Task<JToken> Data()
			{
				var req = Http.Request;
				var result = new JObject();
				foreach (var q in req.Query)
					result[q.Key] = q.Value[0];
				if (req.HasFormContentType)
				{
					var form = await req.ReadFormAsync();
					foreach (var f in form)
					{
						var key = f.Key.EndsWith("[]") ? f.Key.Substring(0, f.Key.Length - 2) : f.Key;
						result[key] = f.Value.Count > 1 || key != f.Key ? new JArray(f.Value.ToArray()) : (JToken)f.Value[0];
					}
					return result;
				}
				var body = await Text();
				if (string.IsNullOrWhiteSpace(body))
					return result;
				try { return ParseJson(body); }
				catch (JsonReaderException) { return new JValue(body); }
			}

			public async Task<string> Text()
			{
				using (var reader = new StreamReader(Http.Request.Body, Encoding.UTF8))
					return await reader.ReadToEndAsync();
			}

			public async Task<byte[]> Bytes()
			{
				using (var ms = new MemoryStream())
				{
					await Http.Request.Body.CopyToAsync(ms);
					return ms.ToArray();
				}
			}

			public Task Send(int status, string contentType, byte[] body)
			{
				Http.Response.StatusCode = status;
				Http.Response.ContentType = contentType;
				Http.Response.ContentLength = body.Length;
				return Http.Response.Body.WriteAsync(body, 0, body.Length);
			}

			public Task Json(int status, object value)
			{
				var text = JsonConvert.SerializeObject(value, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
				return Send(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
			}

			public Task Html(int status, string html)
			{
				return Send(status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
			}

			/// <summary>302 with an absolute Location (the app's sign-in follows only that) and a small body.</summary>
			public Task Redirect(string url)
			{
				if (!url.StartsWith("http")) url = Server.BaseUrl + url.TrimStart('/');
				Http.Response.Headers["Location"] = url;
				return Html(302, "<html><body><a href=\"" + WebUtility.HtmlEncode(url) + "\">Continue</a></body></html>");
			}

			public Task NotSignedIn()
			{
				return Json(403, new { errors = new { login = new[] { "Login required" } } });
			}

			public void SetCookie(string name, string value)
			{
				Http.Response.Cookies.Append(name, value, new CookieOptions { Path = "/" });
			}
		}
	}
}
