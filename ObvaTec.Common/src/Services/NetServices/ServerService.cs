/*
 * Fetches version.txt from the domain URL and reads it as JSON into a ServerInfo holding the
 * branch, the commit SHA and the commit time. The result is delivered through the callback when
 * parsing succeeds.
 */
using System;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Portable.Services.NetServices;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Services.NetServices
{
    public class ServerService : ServiceBase, IServerService
    {
        public void GetServerInfo(Action<ServerInfo> callback )
        {
            var appSettings = Mvx.GetSingleton<IAppSettings>();
            var baseUrl = appSettings.DomainUrl;
            string url = String.Format(@"{0}version.txt", baseUrl);

            var request = BuildPostRequest(string.Empty);
            var client = BuildClient(url);
            client.ExecuteAsync(request, response =>
                {
                    // Several cases end in the return below: a body that isn't JSON, a missing
                    // branch, SHA or revision_commit_time key, or a time that DateTime.Parse
                    // rejects under the current culture. So the callback runs only when every
                    // field was read, and otherwise it isn't called at all.
                    ServerInfo info = null;
                    try
                    {
                        var jobject = JObject.Parse(response.Content);
                        var revisionTime = DateTime.Parse(jobject["revision_commit_time"].ToString());

                        info = new ServerInfo
                            {
                                Branch = jobject["branch"].ToString(),
                                ShaServerCommit = jobject["SHA"].ToString(),
                                RevisionCommitTime = revisionTime,
                            };
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    callback(info);
                });
        }
    }
}
