/*
 * CollectWebCookiesInteraction implements Raise by wrapping domain and callbacks into an
 * IWebCredentials payload.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Interaction.Auth
{
    public interface ICollectWebCookiesInteraction : IInteractionEvent<IWebCredentials>
    {
        void Raise(Domain domain, Action<string, Credentials> onCookies, Action onCancel);
    }
}
