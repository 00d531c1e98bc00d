/*
 * Checks that RestHelper, wired with a cookie inserter over real AppSettings, puts the stored
 * cookie header on every request it builds. It also checks that a request to a closed port still
 * calls back. Registered rebuilds the container and host, registers the inserter, JSON serializer
 * and helper, and resolves the helper. The cookie test runs an HttpListener on a free loopback
 * port. Answer records each request's Cookie header and replies with an empty JSON object. Call
 * starts a request and blocks until its callback fires.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using ObvaTec.Common.Portable.Services;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Droid;
using ObvaTec.Shared.Utils;
using Xunit;
using static ObvaTec.Shared.Utils.RestHelper;

namespace ObvaTec.Tests.Droid
{
	public class RestCookieTests
	{
		/// <summary>The REST helper and what it needs, registered as Setup.InitializeFirstChance does.</summary>
		private static IRestHelper Registered(out AppSettings settings)
		{
			MvxSimpleIoCContainer.Reset();
			ActivityHost.Reset();
			settings = new AppSettings(new DroidStorage(ActivityHost.Application), new SecurityService());
			Mvx.RegisterSingleton<ICookieInserter>(new CookieInserter(settings));
			Mvx.RegisterSingleton<IJsonSerializer>(new NewtonsoftJsonSerializer());
			Mvx.RegisterSingleton<IRestHelper>(new RestHelper());
			return Mvx.Resolve<IRestHelper>();
		}

		[Fact]
		public void StoredCookieHeaderGoesOnEveryRestRequest()
		{
			AppSettings settings;
			var rest = Registered(out settings);

			var port = FreePort();
			var site = "http://127.0.0.1:" + port + "/";
			var cookies = new List<string>();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(site);
				listener.Start();
				listener.BeginGetContext(Answer, Tuple.Create(listener, cookies));

				settings.CookieHeader = "PHPSESSID=abc; SimpleSAMLAuthToken=tok";
				Call(rest.BuildClient(site), rest.BuildRequest("site/LoggedInUser"));
				Call(rest.BuildClient(site), rest.BuildPostRequest("message/index/create", "", new { text = "hi" }));
				// Changing the header between requests must change what the next request sends, so
				// the header is read per request rather than fixed when the helper is built.
				settings.CookieHeader = "PHPSESSID=renewed";
				Call(rest.BuildClient(site), rest.BuildRequest("calendar/sync/getChanges"));
			}

			// Each Call waits for its response, and Answer records the header before replying, so
			// all three values are in the list by now.
			Assert.Equal(new[] { "PHPSESSID=abc; SimpleSAMLAuthToken=tok", "PHPSESSID=abc; SimpleSAMLAuthToken=tok", "PHPSESSID=renewed" }, cookies);
		}

		[Fact]
		public void ASiteOutOfReachStillAnswersTheCaller()
		{
			AppSettings settings;
			var rest = Registered(out settings);

			// nothing listens on the port: the response has no body
			Call(rest.BuildClient("http://127.0.0.1:" + FreePort() + "/"), rest.BuildRequest("site/LoggedInUser"));
		}

		private static void Call(IRestClient client, IRestRequest request)
		{
			var done = new ManualResetEventSlim();
			client.ExecuteAsync(request, response => done.Set());
			// A callback that never comes fails the test after 20 seconds instead of hanging it.
			Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
		}

		private static void Answer(IAsyncResult result)
		{
			var state = (Tuple<HttpListener, List<string>>)result.AsyncState;
			HttpListenerContext context;
			// EndGetContext throws once the listener is stopped or disposed; the callback then
			// returns without listening again.
			try { context = state.Item1.EndGetContext(result); }
			catch (Exception) { return; }
			lock (state.Item2) state.Item2.Add(context.Request.Headers["Cookie"]);
			var body = System.Text.Encoding.UTF8.GetBytes("{}");
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
			// Listening again after each request lets the one listener serve the three calls in
			// turn.
			state.Item1.BeginGetContext(Answer, state);
		}

		private static int FreePort()
		{
			// Binding port 0 asks the OS for a free port, which is read back and released for the
			// listener to use.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}
}
