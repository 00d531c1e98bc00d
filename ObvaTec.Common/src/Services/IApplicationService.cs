/*
 * Platform actions: report the code version, play or stop sounds, check an app install with
 * confirm or cancel callbacks, and remove cookies.
 */
using System;
namespace ObvaTec.Common.Services
{
    public interface IApplicationService
    {
        string GetCodeVersion();

        void PlayPhoneCall();

        void StopSounds();

        void CheckGoogleChromeInstalled(Action onConfirmAction, Action onCancelAction);

        void RemoveCookies();
    }
}
