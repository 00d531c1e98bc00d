/*
 * Classifies each login state: the four Error states and Cancelled count as errors, while the
 * progress states and Authorised do not.
 */
using System;

namespace ObvaTec.Common.Services.Saml
{
    public static class CareSamlLoginStateExtensions
    {
        public static bool IsErrorState(this CareSamlLoginState state)
        {
            switch (state)
            {
                case CareSamlLoginState.Initialised:
                case CareSamlLoginState.AttemptingPreAuth:
                case CareSamlLoginState.AuthStateAvailable:
                case CareSamlLoginState.AttemptingLogin:
                case CareSamlLoginState.Authorised:
                    return false;
                case CareSamlLoginState.ErrorDuringPreAuth:
                case CareSamlLoginState.ErrorNoAuthState:
                case CareSamlLoginState.ErrorDuringLogin:
                case CareSamlLoginState.ErrorNotAuthorised:
                case CareSamlLoginState.Cancelled:
                    return true;
                // A state value not listed above throws ArgumentOutOfRangeException, so any new
                // enum member must be added to one of the two groups.
                default:
                    throw new ArgumentOutOfRangeException("state");        
            }
        }
    }
}
