/*
 * Declares a callback-based request for the next call-admin candidate, reporting success, no duty,
 * or an error separately.
 */
using System;
using System.Collections.Generic;


namespace ObvaTec.Common
{
    public interface ICallCenterService
    {
        void NextCallAdminCandidate(List<string> candidate, Action<NextCallAdminCandidate> callbackOK, Action<string> callbackNoDuty, Action<string> callbackError);
    }
}
