/*
 * Raise hands a success and a cancel callback; payload type IUseCredentials.
 */
using System;

namespace ObvaTec.Common.Interaction.Auth
{
    public interface ICollectCredentialsInteraction : IInteractionEvent<IUseCredentials>
    {
        void Raise(Action<Credentials> successAction, Action cancelAction);
    }
}
