/*
 * Registers a push token for a user id on the server or unregisters it, with separate OK and error
 * callbacks.
 */
using System;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IPushService
    {
        void RegisterToServer(int userId, string tokenId, Action<string> callbackOK, Action<string> callbackError);

        void UnRegisterToServer(string tokenId, Action<string> callbackOK, Action<string> callbackError);
    }
}
