/*
 * Creates the login object for one attempt from authentication parameters, passing the domain URL
 * from SafeGetDomainUrl and the credentials' user name and password.
 */
using ObvaTec.Common.Interaction.Auth;

namespace ObvaTec.Common.Services.Saml
{
    public class CareSamlLoginFactory : ICareSamlLoginFactory
    {
        public ICareSamlLogin Create(AuthenticationParameters authenticationParameters)
        {
            return new CareSamlLoginAlternate(
                authenticationParameters.SafeGetDomainUrl(),
                authenticationParameters.Credentials.UserName,
                authenticationParameters.Credentials.Password);
        }
    }
}
