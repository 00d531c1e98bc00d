/*
 * Wraps RestSharp client, request and response objects behind the app's portable REST interfaces,
 * and builds GET and POST requests for callers. A caller gets a client from BuildClient and a
 * request from one of the Build methods, then passes the request to
 * RestClientWrapper.ExecuteAsync. That method unwraps the request, applies timeout, cookies and
 * user agent, runs it through RestSharp and returns the result as a RestResponseWrapper. The POST
 * builders differ in how they attach the payload: form parameters carrying JSON text, a
 * Json.NET-serialized body, a raw JSON string body, or a file upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable;
using ObvaTec.Common.Portable.Services.NetServices;
using RestSharp;
using System.Net;
using System.Linq.Expressions;
using IRestClient = ObvaTec.Common.Portable.Services.NetServices.IRestClient;
using IRestRequest = ObvaTec.Common.Portable.Services.NetServices.IRestRequest;
using IRestResponse = ObvaTec.Common.Portable.Services.NetServices.IRestResponse;

namespace ObvaTec.Shared.Utils
{
    public class RestHelper : IRestHelper
    {
        #region REST CLIENT WRAPPER

        public class RestClientWrapper : IRestClient
        {
            /// <summary>
            /// 60 seconds; ExecuteAsync applies it to every request, replacing any timeout the
            /// request already had.
            /// </summary>
            public const int TimeoutInMilliseconds = 60000;

            private readonly RestClient _underlyingRestClient;

            public RestClientWrapper(RestClient underlyingRestClient)
            {
                _underlyingRestClient = underlyingRestClient;
            }

            public void ExecuteAsync(IRestRequest request, Action<IRestResponse> action)
            {
                // Because of this cast, only requests built by this helper can be executed; any
                // other IRestRequest implementation throws InvalidCastException here, before the
                // try block.
                var rr = ((RestRequestWrapper)request).UnderlyingRestRequest;
                rr.Timeout = TimeoutInMilliseconds;

                // Cookies are added through the ICookieInserter resolved from Mvx on every call,
                // so one must be registered before the first request.
                FixupCookies(rr);

                _underlyingRestClient.UserAgent = "FensabexCare";
                // Null entries are removed from the client's default parameters before RestSharp
                // works with them.
                CheckDefaultParameters(_underlyingRestClient.DefaultParameters);

                try
                {
                    // The callback runs when RestSharp completes the call, and each response is
                    // wrapped so callers only see the portable interface.
                    _underlyingRestClient.ExecuteAsync(rr, response =>
                    {
                        action(new RestResponseWrapper(response));
                    });
                }
                catch (Exception ex)
                {
                    Mvx.Trace("Error {0}", ex);
                    // An exception thrown while starting the call reaches the caller through the
                    // same callback, as a synthetic 500 response with no content, instead of
                    // propagating.
                    action(new RestResponseWrapper(new RestResponse { StatusCode = HttpStatusCode.InternalServerError }));
                }
            }

            private void CheckDefaultParameters(IList<Parameter> parameters)
            {
                // ToList copies the matches first, because removing items from the list while
                // enumerating it directly would throw.
                foreach (var param in parameters.Where(x => x == null).ToList())
                {
                    parameters.Remove(param);
                }
            }

            private void PrintPayloadRequest(RestRequest request)
            {
                var values = new StringBuilder();
                foreach (var param in request.Parameters)
                {
                    values.AppendFormat("{0}: {1}\r\n", param.Name, param.Value);
                }
                Mvx.Trace("Request payload: {0}", values);
            }

            private void RetryCall(RestSharp.IRestRequest request, Action<IRestResponse> action, int retries)
            {
                _underlyingRestClient.ExecuteAsync(request, response =>
                {
                    if (string.IsNullOrEmpty(response.Content))
                    {
                      

                        if (retries > 3)
                        {
                            action(new RestResponseWrapper(response));
                        }
                        else
                        {
                            // retry
                            RetryCall(request, action, retries + 1);
                        }
                    }
                    else
                    {
                        action(new RestResponseWrapper(response));
                    }
                });
            }

            #region cookie ops

            private void FixupCookies(RestSharp.IRestRequest request)
            {
                Mvx.Resolve<ICookieInserter>().Fixup(_underlyingRestClient, request);
            }

            #endregion
        }

        #endregion REST CLIENT WRAPPER

        #region REST REQUEST WRAPPER

        public class RestRequestWrapper : IRestRequest
        {
            private readonly RestRequest _underlyingRestRequest;

            public RestRequestWrapper(RestRequest underlyingRestRequest)
            {
                _underlyingRestRequest = underlyingRestRequest;
            }

            public RestSharp.IRestRequest UnderlyingRestRequest
            {
                get { return _underlyingRestRequest; }
            }

            public void AddParameter(string key, object value)
            {
                _underlyingRestRequest.AddParameter(key, value);
            }

            public void AddBody(object value)
            {
                _underlyingRestRequest.AddBody(value);
            }

            public void AddHeader(String key, String value)
            {
                _underlyingRestRequest.AddHeader(key, value);
            }

            /// <summary>
            /// Returns the value of the first parameter as text, or an empty string when there are
            /// no parameters; for a request built from a change set, that value is the serialized
            /// "data" JSON.
            /// </summary>
            public String PayLoad()
            {
                if (_underlyingRestRequest.Parameters.Count > 0 )
                {
                    return _underlyingRestRequest.Parameters[0].Value.ToString();
                }
                return string.Empty;
            }
        }

        #endregion REST REQUEST WRAPPER
          
        #region REST RESPONSE WRAPPER
        public class RestResponseWrapper : IRestResponse
        {
            private readonly RestSharp.IRestResponse _underlyingRestResponse;

            public RestResponseWrapper(RestSharp.IRestResponse underlyingRestResponse)
            {
                _underlyingRestResponse = underlyingRestResponse;
            }

            public string Content
            {
                get { return _underlyingRestResponse.Content; }
            }

            public int StatusCode
            {
                // The enum is cast to its numeric HTTP code, e.g. NotFound becomes 404.
                get { return (int)_underlyingRestResponse.StatusCode; }
            }

            public Exception ErrorException
            {
                get { return _underlyingRestResponse.ErrorException; }
            }
        }
        #endregion

        #region JSON serialization
        /// <summary>
        /// Serializer for the "data" parameter of change-set POSTs; it is resolved from Mvx, so an
        /// implementation of this nested interface must be registered.
        /// </summary>
        public interface IJsonSerializer
        {
            string SerializeObject(object data);
        }
       
        public class NewtonsoftJsonSerializer : IJsonSerializer
        {
            public string SerializeObject(object data)
            {
                // The converter makes every DateTime in the payload serialize as "yyyy-MM-dd
                // HH:mm:ss" text.
                return Newtonsoft.Json.JsonConvert.SerializeObject(data,
                              new Newtonsoft.Json.JsonSerializerSettings
                              {
                                  Converters = new System.Collections.Generic.List<Newtonsoft.Json.JsonConverter> { 
                                      new SimpleDateJsonConverter() }
                              });
            }
        }
        
        public class RestSharpJsonSerializer : IJsonSerializer
        {
            RestSharp.Serializers.JsonSerializer _serializer = new RestSharp.Serializers.JsonSerializer();

            public string SerializeObject(object data)
            {
                return _serializer.Serialize(data);
            }
        }
        #endregion

        /// <summary>
        /// Each call creates a new RestSharp client bound to the given base URL.
        /// </summary>
        public IRestClient BuildClient(string url)
        {
            return new RestClientWrapper(new RestClient(url));
        }

        private IRestRequest BuildRequest(string resource, string rootElement)
        {
            // Builds a GET request; the public one-argument overload passes an empty root element.
            return new RestRequestWrapper(new RestRequest(Method.GET)
            {
                Resource = resource,
                RootElement = rootElement,
            });

        }

        private IRestRequest BuildPostRequest(MobileDataChangeSet param, string resource, string rootElement)
        {
            var restRequest = new RestRequest(Method.POST)
            {
                RequestFormat = DataFormat.Json,
                Resource = resource,
                RootElement = rootElement                
            };
            // A null change set yields a POST with no parameters at all.
            if (param != null)
            {
                // The change-set data goes out as a form parameter holding JSON text, with the
                // sync time sent as a separate parameter.
                var jsonString = Mvx.Resolve<IJsonSerializer>().SerializeObject(param.Data);

                restRequest.AddParameter("data", jsonString);
                restRequest.AddParameter("server_sync_time", param.ServerSyncTime);
            }
            return new RestRequestWrapper(restRequest);

        }

        public IRestRequest BuildPostRequest(string resource, string rootElement)
        {
            return new RestRequestWrapper(new RestRequest(Method.POST)
            {
                RequestFormat = DataFormat.Json,
                Resource = resource,
                RootElement = rootElement,
            });
        }

        public IRestRequest BuildRequest(string resource)
        {
            return BuildRequest(resource, "");
        }

        public IRestRequest BuildPostRequest(string resource)
        {
            return BuildPostRequest(null, resource, "");
        }

        public IRestRequest BuildPostRequest(MobileDataChangeSet param, string resource)
        {
            return BuildPostRequest(param, resource, "");
        }

        public IRestRequest BuildPostRequest(string resource, string rootElement, object param)
        {
            var restRequest = new RestRequest(Method.POST)
            {
                RequestFormat = DataFormat.Json,
                Resource = resource,
                RootElement = rootElement
            };
            // Json.NET replaces RestSharp's built-in serializer, so AddBody below produces the
            // indented Json.NET output.
            restRequest.JsonSerializer = new RestSharpJsonNetSerializer();

            System.Threading.Thread.Sleep(100);
            // A null param yields a request with no body.
            if(param == null)
                return new RestRequestWrapper(restRequest);

            restRequest.AddBody(param);
            return new RestRequestWrapper(restRequest);
        }

        public IRestRequest BuildPostRequestJsonString(string resource, string rootElement, string param)
        {
            var restRequest = new RestRequest(Method.POST)
            {
                RequestFormat = DataFormat.Json,
                Resource = resource,
                RootElement = rootElement
            };

            System.Threading.Thread.Sleep(100);
            if (param == null)
                return new RestRequestWrapper(restRequest);

            // For a RequestBody parameter RestSharp uses the parameter name as the content type,
            // so the string is sent as the body unchanged, without being serialized again.
            restRequest.AddParameter("application/json", param, ParameterType.RequestBody);
            return new RestRequestWrapper(restRequest);
        }


        public IRestRequest BuildPostRequest(string url, string filename, string mimetype, byte[] resource)
        {
            // The first argument becomes the resource path relative to the client's base URL.
            RestRequest restRequest = new RestRequest(url, Method.POST);

            restRequest.RequestFormat = DataFormat.Json;
            restRequest.JsonSerializer = new RestSharpJsonNetSerializer();
            System.Threading.Thread.Sleep(100);
            if (resource == null)
                return new RestRequestWrapper(restRequest);

            // 15 * 1000 * 4 = 60000 ms, the same value as TimeoutInMilliseconds, which
            // ExecuteAsync sets again anyway.
            restRequest.Timeout = 15 * 1000 * 4;
            // The bytes are sent as a multipart file field named "qqfile" with the given file name
            // and MIME type.
            restRequest.AddFile("qqfile", resource, filename, mimetype);
            return new RestRequestWrapper(restRequest);
           
               
           
        }

        
    }
}
