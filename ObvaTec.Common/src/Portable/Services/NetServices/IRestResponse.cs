/*
 * Read-only result of a request: the body text, the status code and any exception raised.
 */
using System;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IRestResponse
    {
        string Content { get; }

        int StatusCode { get; }

        Exception ErrorException { get; }
    }
}
