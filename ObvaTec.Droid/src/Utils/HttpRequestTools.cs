/*
 * Sets a web request's timeout in whole milliseconds, cutting off any fraction; 1.5 seconds
 * becomes 1500.
 */
using System;
using System.Net;
using ObvaTec.Common.Portable.Services.NetServices;

namespace ObvaTec.Droid.Utils
{
    public class HttpRequestTools : IHttpRequestTools
    {
        public void SetTimeout(HttpWebRequest request, TimeSpan timeout)
        {
            request.Timeout = (int)timeout.TotalMilliseconds;
        }
    }
}
