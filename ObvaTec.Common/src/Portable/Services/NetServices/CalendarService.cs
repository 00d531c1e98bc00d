/*
 * Posts a change set to the given url, deserializes the returned calendar and then asks the image
 * service to fetch icons for user-defined events. The callback receives (true, data) on success,
 * or (false, null) on a non-200 status or any exception while parsing or collecting images. The
 * client is held in a field while the request is in flight and reset to null after a successful
 * parse or a non-200 status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using Newtonsoft.Json;
using Event = ObvaTec.Common.Model.Event;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public class CalendarService : ServiceBase, ICalendarService
    {
        /// <summary>
        /// Holds only the latest request's client; a second GetCalendar call before the first
        /// response replaces it.
        /// </summary>
        private IRestClient _client;

        public void GetCalendar(string url, MobileDataChangeSet uploadData, Action<bool, CalendarData> callback)
        {
            var request = BuildPostRequest(uploadData, "");
            _client = BuildClient(url);

            _client.ExecuteAsync(request, response => { HandleResponse(callback, response); });
        }

        void HandleResponse(Action<bool, CalendarData> callback, IRestResponse response)
        {
            Mvx.Trace("GetCalendar Response: {0}", response.Content);
            if (response.StatusCode == 200)
            {
                CalendarData content;
                try
                {
                    var settings = new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore};
                    // The all-zero done_date text is swapped for a fixed date before parsing, so
                    // the deserializer sees a valid date value. The payload sits under a Calendar
                    // wrapper, and only its Data is kept.
                    content =
                        JsonConvert.DeserializeObject<Calendar>(response.Content
                            .Replace("\"done_date\":\"0000-00-00 00:00:00\"", "\"done_date\":\"2013-10-10 00:00:00\""), settings)
                            .Data;
                    // Runs before the callback, so an exception thrown while collecting images
                    // reports failure even though parsing succeeded.
                    GetNewImagesFromEvent(content.Events);
                }
                catch (Exception ex)
                {
                    Mvx.Trace(ex.Message);
                    callback.Invoke(false, null);
                    return;
                }
                // Sits outside the try, so an exception thrown inside the callback is not reported
                // back as a parse failure.
                callback.Invoke(true, content);
            }
            else
            {
                callback.Invoke(false, null);
            }
            _client = null;
        }

        void GetNewImagesFromEvent(List<Event> eventList)
        {
            var appsettings = Mvx.GetSingleton<IAppSettings>();

            var images = new Dictionary<string, string>();
            var userDefinedEvents = eventList.Where(x => x.UserDefined == 1).ToList();
            foreach (var userDefinedEvent in userDefinedEvents)
            {
                // Entries are keyed by Icon, and the first event wins. Two events with Icon "a"
                // and IconIds 5 and 7 yield only the url ending in 60X60/5.
                if (!images.ContainsKey(userDefinedEvent.Icon))
                {
                    // DomainUrl is joined directly to the path, so it needs a trailing slash. For
                    // example, "{DomainUrl}images/categories/60X60/12" is built for IconId 12.
                    images.Add(userDefinedEvent.Icon,
                        string.Format("{0}images/categories/60X60/{1}", appsettings.DomainUrl, userDefinedEvent.IconId));
                }
            }

            var imageService = Mvx.GetSingleton<IImageService>();
            imageService.GetUsedDefinedImages(images);
        }
    }
}
