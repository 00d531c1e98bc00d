/*
 * Reads logged-in user information from a given URL, or the login status without one, and reports
 * each through a success-flag callback.
 */
using System;
using ObvaTec.Common.Model.Lin;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface ILoggedInUserService
    {
        void GetInformation(string url, Action<bool, LoggedInUserResult> callback);

        void GetLogged(Action<bool, LoggedInResponse> callback);
    }
}
