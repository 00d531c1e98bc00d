/*
 * Sends MobileStats to a URL and returns a success flag plus MobileStatsResults through a
 * callback.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IStatsService
    {
        void RegisterMainStats(string url, MobileStats stats, Action<bool, MobileStatsResults> callback);
    }
}
