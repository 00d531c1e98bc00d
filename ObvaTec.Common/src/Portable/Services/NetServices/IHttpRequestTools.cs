/*
 * Lets platform code apply a timeout to an HttpWebRequest.
 */
using System;
using System.Net;
namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IHttpRequestTools
    {
        void SetTimeout(HttpWebRequest request, TimeSpan timeout);
    }
}
