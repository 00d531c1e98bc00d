/*
 * Checks the web sign-in interaction. Raising it hands the subscriber a request carrying the
 * domain. The request's Use passes the cookie string and credentials to the success callback, and
 * Cancel, even after Use, runs the cancel callback.
 */
using ObvaTec.Common;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Model;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class SignInTests
	{
		[Fact]
		public void WebSignInHandsTheCookiesOrTheCancelBackToTheCaller()
		{
			var interaction = new CollectWebCookiesInteraction();
			IWebCredentials request = null;
			interaction.Occurred += (sender, e) => request = e.Value;
			var domain = new Domain();
			string cookies = null;
			Credentials user = null;
			var cancelled = false;

			interaction.Raise(domain, (c, u) => { cookies = c; user = u; }, () => cancelled = true);
			Assert.Same(domain, request.DomainSelected);
			request.Use("SESS=1", new Credentials("ann", "pw"));
			Assert.Equal("SESS=1", cookies);
			Assert.Equal("ann", user.UserName);
			Assert.False(cancelled);
			request.Cancel();
			Assert.True(cancelled);
		}
	}
}
