/*
 * Login progress states run from 0 to 4 in order. Cancelled and the four error states have
 * separate explicit values, 6666 and 9996 to 9999.
 */
namespace ObvaTec.Common.Services.Saml
{
    public enum CareSamlLoginState
    {
        Initialised = 0,
        AttemptingPreAuth = 1,
        AuthStateAvailable = 2,
        AttemptingLogin = 3,
        Authorised = 4,
        Cancelled = 6666,
        ErrorNoAuthState = 9999,
        ErrorNotAuthorised = 9998,
        ErrorDuringPreAuth = 9997,
        ErrorDuringLogin = 9996
    }
}
