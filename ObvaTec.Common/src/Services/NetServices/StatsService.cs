/*
 * Posts MobileStats to a caller-given URL and reports back a success flag with a
 * MobileStatsResults.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using Newtonsoft.Json;

namespace ObvaTec.Common.Services.NetServices
{
    public class StatsService : ServiceBase, IStatsService
    {
        public void RegisterMainStats(string url, MobileStats stats, Action<bool, MobileStatsResults> callback )
        {
            var request = BuildPostRequest(url, "", stats);
            var client = BuildClient(url);
            client.ExecuteAsync(request, response => HandleResponse(callback, response));
        }

        private void HandleResponse(Action<bool, MobileStatsResults> callback, IRestResponse response)
        {
            Mvx.Trace(String.Format("Register main stats: {0}", response.Content));
            // On 200 the result is a new, empty MobileStatsResults, and the body is only traced.
            // On any other status, the raw body goes into Message.
            if (response.StatusCode == 200)
            {
                var stat = new MobileStatsResults();

                callback(true, stat);
            }
            else
            {
                callback(false, new MobileStatsResults { Message = response.Content });
            }
        }
    }
}
