/*
 * Executes a built REST request and passes the response to a callback.
 */
using System;
namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IRestClient
    {
        void ExecuteAsync(IRestRequest request, Action<IRestResponse> action);
    }
}
