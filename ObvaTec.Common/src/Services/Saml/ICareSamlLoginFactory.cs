/*
 * Creates an ICareSamlLogin from AuthenticationParameters; the caller then subscribes to it and
 * calls Start.
 */
using ObvaTec.Common.Interaction.Auth;
using Cirrious.CrossCore.Platform;

namespace ObvaTec.Common.Services.Saml
{
    public interface ICareSamlLoginFactory
    {
        ICareSamlLogin Create(AuthenticationParameters authenticationParameters);
    }
}
