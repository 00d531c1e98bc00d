/*
 * Lists the domains the app can connect to. The answer arrives later as a success flag plus a list
 * in a callback, not as a return value.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IDomainService
    {
        /// <summary>
        /// Gets the domains available and a callback on successfully finding it
        /// </summary>
        /// <param name="callback"> Tell us if it is OK </param>
        void GetDomains(Action<bool, List<Domain>> callback);
    }
}
