/*
 * Builds single-sign-on autologin URLs. Each URL fills a template with the domain, the auth token
 * and PHP session cookies, a module name, and an RFC 3986-encoded target URL. Both overloads
 * resolve the settings and the auth helper from the MvvmCross singleton registry at call time, so
 * both must be registered before the first call.
 */
using System;

using Cirrious.CrossCore;

using ObvaTec.Common.Services;

namespace ObvaTec.Common.Utils
{
    public static class WebUtils
    {
        /// <summary>
        /// Prepares the autologin.
        /// </summary>
        /// <returns>The autologin.</returns>
        public static string PrepareAutoLogin(string category)
        {
			var appSettingsService = Mvx.GetSingleton<IAppSettings> ();
            var authService = Mvx.GetSingleton<IAuthHelper>();
			// Each placeholder is replaced by a whole key=value pair, and the auth helper already
			// returns the cookies in that form (an empty string if absent). For example, category
			// news gives module=news and an encoded target of DomainUrl#/news.
			var autoLoginString = "##DOMAIN##site/autologin?##AUTH_TOKEN##&##PHPSESSID##&##MODULE##&targetUrl=##DOMAIN_ENCODED##";

			return autoLoginString.Replace ("##DOMAIN##", appSettingsService.DomainUrl)
                                  .Replace ("##AUTH_TOKEN##", authService.GetAuthToken ())
                                  .Replace ("##PHPSESSID##", authService.GetPhpSessionId())
			                      .Replace ("##MODULE##", string.Format("module={0}",category) )
			                      .Replace ("##DOMAIN_ENCODED##", string.Format("{0}#/{1}", appSettingsService.DomainUrl,category).EncodeRFC3986());
        }

		public static string PrepareAutoLogin(string category,string userId)
		{
			var appSettingsService = Mvx.GetSingleton<IAppSettings> ();
			var authService = Mvx.GetSingleton<IAuthHelper>();
			// Same as the one-argument overload, plus a contextUserId pair placed before the
			// module pair.
			var autoLoginString = "##DOMAIN##site/autologin?##AUTH_TOKEN##&##PHPSESSID##&##USERCONTEXT##&##MODULE##&targetUrl=##DOMAIN_ENCODED##";

			return autoLoginString.Replace ("##DOMAIN##", appSettingsService.DomainUrl)
				.Replace ("##AUTH_TOKEN##", authService.GetAuthToken ())
				.Replace ("##PHPSESSID##", authService.GetPhpSessionId())
				.Replace ("##USERCONTEXT##", string.Format("contextUserId={0}",userId) )
				.Replace ("##MODULE##", string.Format("module={0}",category) )
				.Replace ("##DOMAIN_ENCODED##", string.Format("{0}#/{1}", appSettingsService.DomainUrl,category).EncodeRFC3986());
		}
    }
}
