/*
 * A single login run: Start begins it, CurrentStateChanged signals changes to CurrentState, and
 * CookieHeader exposes the cookie.
 */
using System;
using ObvaTec.Common.Interaction.Auth;

namespace ObvaTec.Common.Services.Saml
{
    public interface ICareSamlLogin
    {
        event EventHandler CurrentStateChanged;

        CareSamlLoginState CurrentState { get; }

        string CookieHeader { get; }

        void Start();
    }
}
