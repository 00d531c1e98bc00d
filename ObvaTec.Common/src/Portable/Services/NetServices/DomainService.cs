/*
 * Fetches the site list "sites.json" from a fixed host and deserializes it into a DomainList.
 * Before returning it, the code makes sure a development domain entry is present. Any non-200
 * status, parse error or missing Items list yields (false, null), and the client field is cleared
 * on every path.
 */
using System.Linq;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    using System;

    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;

    using Newtonsoft.Json;

    public class DomainService : ServiceBase, IDomainService
    {
        private IRestClient _client;

        public void GetDomains(Action<bool, System.Collections.Generic.List<Domain>> callback)
        {
            var request = BuildRequest("sites.json");
            _client = BuildClient(AppStart.Host("https://care.carehost.example"));

            _client.ExecuteAsync(request, response =>
            {
                if (response.StatusCode == 200)
                {
                    DomainList list = null;
                    try
                    {
                        // A parse failure is caught and turned into a null list. It is then
                        // handled the same way as a response without Items.
                        list = JsonConvert.DeserializeObject<DomainList>(response.Content);
                    }
                    catch (Exception)
                    {
                        list = null;
                    }
                    var result = list != null ? list.Items : null;
                    if (result == null)
                    {
                        callback.Invoke(false, null);
                        _client = null;
                        return;
                    }
                    // The development entry is added only when no site url contains "caredev.";
                    // entries with a null SiteUrl are skipped rather than throwing.
                    if (!result.Any(x => x.SiteUrl != null && x.SiteUrl.Contains("caredev.")))
                    {
                        result.Add(new Domain
                        {
                            IcalFeedUrl = "https://caredev.carehost.example/calendar/sync/getChanges",
                            Name = "caredev.carehost.example",
                            SiteUrl = "https://caredev.carehost.example/"
                        });
                    }

                    callback.Invoke(true, result);
                }
                else
                {
                    callback.Invoke(false, null);
                }
                _client = null;
            });
        }
    }
}
