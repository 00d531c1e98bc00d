/*
 * Logs in against a SimpleSAML endpoint in two steps and reports progress through CurrentState and
 * the CurrentStateChanged event. Start sends a GET to the domain's user/login page and pulls the
 * AuthState value out of the final response URI. If a value is found, MakeLoginRequest posts the
 * user name, password and AuthState to the login script and follows 302 redirects by hand. Success
 * is decided by whether the shared cookie container now holds a SimpleSAMLAuthToken cookie for the
 * domain. Start throws unless the state is still Initialised, so an instance runs one login.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using ObvaTec.Common.Portable.Services.NetServices;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.CrossCore.Platform;
using System.Collections.Generic;

namespace ObvaTec.Common.Services.Saml
{
    public class CareSamlLoginAlternate : ICareSamlLogin
    {
        readonly string _domainUrl;
        readonly string _userName;
        readonly string _password;
        /// <summary>
        /// Shared by the pre-auth request, the login POST and every redirect hop, so session
        /// cookies from one step are sent with the next and the auth token ends up here.
        /// </summary>
        CookieContainer _cookieContainer = new CookieContainer();
        /// <summary>
        /// Set only by ParseAuthStateFromResponse; if it is null or empty after pre-auth, the state
        /// becomes ErrorNoAuthState.
        /// </summary>
        string _authState;
        /// <summary>
        /// Applied to every request: through IHttpRequestTools for the HttpWebRequest, and as
        /// HttpClient.Timeout for the login and redirect calls.
        /// </summary>
        private static readonly TimeSpan TimeoutSeconds = TimeSpan.FromSeconds(10);

        public event EventHandler CurrentStateChanged;

        CareSamlLoginState _currentState;

        public CareSamlLoginState CurrentState
        {
            get
            {
                return _currentState;
            }
            // Each assignment traces the new value and raises CurrentStateChanged synchronously on
            // the calling thread, even when the value is unchanged; the handler is copied to a
            // local first, so an unsubscribe between the check and the call cannot null it.
            private set
            {
                Mvx.Trace ("Auth state update to {0}", value);
                _currentState = value;
                var handler = CurrentStateChanged;
                if (handler != null)
                    handler (this, EventArgs.Empty);
            }
        }

        public CareSamlLoginAlternate(string domainUrl, string userName, string password)
        {
            _domainUrl = domainUrl;
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// Call Start to begin the login operation. This method will return immediately (it is non-blocking)
        /// Use the state-changed event to monitor the operation progress.
        /// </summary>
        public void Start()
        {
            // A second call, or a call after any state change, throws.
            if (CurrentState != CareSamlLoginState.Initialised)
                throw new Exception ("You cannot start a login more than once");

            // Get the state parameter for the SAML authentication
            MakePreAuthRequest();
        }

        void MakePreAuthRequest()
        {
            if (CurrentState.IsErrorState())
                return;

            // The domain URL is joined without a separator, so it must end with a slash for the
            // path to be correct.
            var authenticationUrl = _domainUrl + "user/login";
            var initial = CreateWebRequest(authenticationUrl);
            initial.CookieContainer = _cookieContainer;
            
            try
            {
                // The callback runs once the response arrives; its finally block calls
                // AuthStateFinally even when the request or parsing throws, and since _authState
                // then stays unset the login ends in ErrorNoAuthState.
                initial.BeginGetResponse(result =>
                {
                    try
                    {
                        ParseAuthStateFromResponse(initial, result);
                    }
                    catch(Exception e)
                    {
                        Mvx.Trace (MvxTraceLevel.Error, e.ToLongString ());
                    }
                    finally 
                    {
                        AuthStateFinally();
                    }
                }, null);
            } 
            catch (Exception)
            {
                // Only a synchronous failure in BeginGetResponse lands here; errors inside the
                // callback are traced instead.
                CurrentState = CareSamlLoginState.ErrorDuringPreAuth;
            }
        }
        HttpClient CreateHttpClientRequest(HttpClientHandler httpClientHandler)
        {
            // The 10-second span is turned into 10000 ms and rebuilt, giving the same timeout as
            // TimeoutSeconds.
            return new HttpClient(httpClientHandler)
            {
                Timeout = new TimeSpan(0, 0, 0, 0, (int) TimeoutSeconds.TotalMilliseconds)
            };
        }
        HttpWebRequest CreateWebRequest(string loginUrl)
        {
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(loginUrl);
            Mvx.Resolve<IHttpRequestTools>().SetTimeout (webRequest, TimeoutSeconds);                  
            return webRequest;
        }            

        /// <summary>
        /// Decides the next step after pre-auth: a found AuthState moves the state to
        /// AuthStateAvailable and starts the login POST from within the response callback.
        /// </summary>
        private void AuthStateFinally()
        {
            if (string.IsNullOrEmpty(_authState))
            {
                CurrentState = CareSamlLoginState.ErrorNoAuthState;
            }
            else
            {
                CurrentState = CareSamlLoginState.AuthStateAvailable;
                MakeLoginRequest();
            }
        }

        void ParseAuthStateFromResponse(HttpWebRequest initial, IAsyncResult result)
        {
            var response = (HttpWebResponse) initial.EndGetResponse(result);

            using (var stream = response.GetResponseStream())
            {
                using (var reader = new StreamReader(stream))
                {
                    // The AuthState is read from the final response URI after redirects, not from
                    // the response body.
                    var responseString = response.ResponseUri.AbsoluteUri;
                    // Takes the text between "AuthState=" and the first "%3A" in the URI, so
                    // "?AuthState=abc123%3Adef" gives abc123; if AuthState= is missing or at
                    // position 0, or the first "%3A" comes before it, nothing is stored.
                    var authStateIndex = responseString.IndexOf("AuthState=");
                    var substr = responseString.IndexOf("%3A");
                    if (authStateIndex > 0 && substr > authStateIndex)
                    {
                        _authState = responseString.Substring(
                            authStateIndex + "AuthState=".Length, 
                            substr - authStateIndex - "AuthState=".Length);
                    }
                }
            }            
        }

        /// <summary>
        /// Because this is async void, callers cannot await it and see the outcome only through
        /// CurrentState; exceptions from the requests and from parsing are caught inside.
        /// </summary>
        async void MakeLoginRequest()
        {
            if (CurrentState.IsErrorState())
                return;
            var loginUrl = string.Format("{0}simplesaml/module.php/core/loginuserpass.php?", _domainUrl);

            var authHandler = new HttpClientHandler
            {
                CookieContainer = _cookieContainer,
            };
            // Automatic redirects are turned off where the platform allows it, so that the loop
            // below follows them itself with the shared cookies.
            if (authHandler.SupportsRedirectConfiguration)
            {
                authHandler.AllowAutoRedirect = false;
            }
            var client = CreateHttpClientRequest(authHandler);
            CurrentState = CareSamlLoginState.AttemptingLogin;

            try
            {
                HttpContent content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("username", _userName),
                        new KeyValuePair<string, string>("password", _password),
                        new KeyValuePair<string, string>("AuthState", _authState)
                    });
                var result = await client.PostAsync(new Uri(loginUrl), content);
				// Only status 302 (HttpStatusCode.Redirect) is followed; each hop disposes the
				// previous response and client and builds a fresh handler over the same cookie
				// container, and the last response is the one parsed.
				while (result.StatusCode == HttpStatusCode.Redirect)
				{
					var url = result.Headers.Location;
					result.Dispose();
					client.Dispose();
					authHandler = new HttpClientHandler
					{
						CookieContainer = _cookieContainer,
					};
					if (authHandler.SupportsRedirectConfiguration)
					{
						authHandler.AllowAutoRedirect = false;
					}
					client = new HttpClient(authHandler)
					{
						Timeout = TimeoutSeconds
					};
					result = await client.GetAsync(url);
				}

                try
                {
                    ParseLoginResponse(result);
                    // The return still runs both finally blocks, so the response and the last
                    // client are disposed.
                    return;
                }
                catch
                {
                    CurrentState = CareSamlLoginState.ErrorDuringLogin;
                }
                finally
                {
                    result.Dispose();
                }
            }
            catch
            {
                CurrentState = CareSamlLoginState.ErrorDuringLogin;
            }
            finally
            {
                client.Dispose();
            }
        }

        void ParseLoginResponse(HttpResponseMessage response)
        {
            // Success depends only on the domain's cookie header containing SimpleSAMLAuthToken=,
            // which any response in the redirect chain may have set.
            if (CookieHeader.Contains("SimpleSAMLAuthToken="))
            {
                CurrentState = CareSamlLoginState.Authorised;
            }
            else
            {
                CurrentState = CareSamlLoginState.ErrorNotAuthorised;
            }
        }

        public string CookieHeader
        {
            get
            {
                // Returns the cookies the container would send to the domain URL; an invalid
                // domain URL makes the Uri constructor throw.
                return _cookieContainer.GetCookieHeader(new Uri(_domainUrl));                
            }
        }
    }
}
