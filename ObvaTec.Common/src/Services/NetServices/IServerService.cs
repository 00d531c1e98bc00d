/*
 * Retrieves ServerInfo through a callback.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IServerService
    {
        void GetServerInfo(Action<ServerInfo> callback);
    }
}
