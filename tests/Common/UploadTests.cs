/*
 * Drives EDMeasureBMIService.Post against a faked REST stack, once with a successful answer and
 * once with a 400 carrying field errors. ServerAnswering registers an IRestHelper fake whose
 * BuildClient returns a client fake and registers a settings fake. On any call, the client fake
 * invokes the callback in its second argument at once, so Post finishes before the asserts run.
 * The tests then read what Post passed to BuildClient and BuildPostRequest, and the result handed
 * to its callback.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.EarlyDetection;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class UploadTests : CommonTest
	{
		/// <summary>
		/// Minimal IRestResponse that the client fake hands to the response callback.
		/// </summary>
		private class Response : IRestResponse
		{
			public string Content { get; set; }
			public int StatusCode { get; set; }
			public Exception ErrorException { get; set; }
		}

		private static Fake ServerAnswering(int status, string content)
		{
			var client = Fake.Of<IRestClient>();
			// Any call on the client is answered as ExecuteAsync would be, treating argument one
			// as the response callback.
			Fake.Of(client).Answer = (method, args) =>
			{
				((Action<IRestResponse>)args[1])(new Response { StatusCode = status, Content = content });
				return null;
			};
			var rest = Fake.Of<IRestHelper>();
			Fake.Of(rest).Returns["BuildClient"] = client;
			Fake.Of(rest).Returns["BuildPostRequest"] = Fake.Of<IRestRequest>();
			Mvx.RegisterSingleton(rest);
			Mvx.RegisterSingleton(Fake.Of<IAppSettings>());
			return Fake.Of(rest);
		}

		[Fact]
		public void BmiIsPostedAsJsonToTheGivenUrl()
		{
			CommonKit.Boot();
			var rest = ServerAnswering(200, "{\"Messages\":[\"BMI 24\"]}");
			var data = new BMIData { Weight = 70, Height = 170 };
			bool? ok = null;

			new EDMeasureBMIService().Post("http://care/bmi", data, (success, message, color) => ok = success);

			Assert.Same(data, rest.Call("BuildPostRequest")[2]);
			Assert.Equal("http://care/bmi", rest.Call("BuildClient")[0]);
			Assert.True(ok);
			// After a successful post, CitizensChange must have been set to true on the registered
			// settings.
			Assert.Equal(true, Fake.Of(Mvx.Resolve<IAppSettings>()).Call("set_CitizensChange")[0]);
		}

		[Fact]
		public void ServerErrorsAreShownAsItsMessages()
		{
			CommonKit.Boot();
			ServerAnswering(400, "{\"errors\":{\"weight\":[\"too low\"]}}");
			bool? ok = null;
			string shown = null;

			new EDMeasureBMIService().Post("http://care/bmi", new BMIData(), (success, message, color) => { ok = success; shown = message; });

			Assert.False(ok);
			// The server's errors object is turned into the shown message, so the field's text
			// reaches the caller.
			Assert.Contains("too low", shown);
		}
	}
}
