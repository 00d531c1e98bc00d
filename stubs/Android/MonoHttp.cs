// Stand-in for the device's HTTP stack (Mono's System.Net under Mono.Android): there an HttpWebResponse's stream holds the whole
// body and reports its Length (the app reads images that way). This runtime streams the body instead, so the host asks for
// the body to be buffered on every http/https request made through WebRequest.Create, as soon as this assembly loads.
using System;
using System.Net;
using System.Runtime.CompilerServices;

namespace Android.Runtime
{
	sealed class MonoHttp : IWebRequestCreate
	{
		[ModuleInitializer]
		internal static void Register()
		{
#pragma warning disable SYSLIB0014 // WebRequest is the API the app calls
			WebRequest.RegisterPrefix("http://", new MonoHttp());
			WebRequest.RegisterPrefix("https://", new MonoHttp());
		}

		public WebRequest Create(Uri uri)
		{
			var request = WebRequest.CreateHttp(uri);
#pragma warning restore SYSLIB0014
			request.AllowReadStreamBuffering = true;
			return request;
		}
	}
}
