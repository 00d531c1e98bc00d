/*
 * Carries credentials plus a target that is either a Domain object or a plain URL, depending on
 * which constructor built it; the other target stays null.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Interaction.Auth
{
    public class AuthenticationParameters
    {
        public AuthenticationParameters(Domain domain, Credentials credentials)
        {
            Domain = domain;
            Credentials = credentials;
        }

        public AuthenticationParameters(string domainUrl, Credentials credentials)
        {
            DomainUrl = domainUrl;
            Credentials = credentials;
        }

        public Credentials Credentials { get; private set; }
        public Domain Domain { get; private set; }
        public string DomainUrl { get; private set; }

        /// <summary>
        /// Prefers Domain.SiteUrl when a Domain was given, else falls back to DomainUrl, so callers
        /// get a URL from either constructor.
        /// </summary>
        public string SafeGetDomainUrl()
        {
            return Domain != null ? Domain.SiteUrl : DomainUrl;
        }
    }
}
