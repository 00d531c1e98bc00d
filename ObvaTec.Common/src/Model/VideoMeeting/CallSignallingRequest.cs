/*
 * Signalling payload between two parties of a call. It carries the message text, sender and
 * receiver names, full names and ids, the meeting id and a First flag, and every id here is a
 * string.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.VideoMeeting
{
    public class CallSignallingRequest
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "to")]
        public string To { get; set; }

        [JsonProperty(PropertyName = "from")]
        public string From { get; set; }

        [JsonProperty(PropertyName = "to_fullname")]
        public string ToFullName { get; set; }

        [JsonProperty(PropertyName = "from_fullname")]
        public string FromFullName { get; set; }

        [JsonProperty(PropertyName = "meeting_id")]
        public string MeetingId { get; set; }

        /// <summary>
        /// First is a plain bool, so a payload without "first" reads as false.
        /// </summary>
        [JsonProperty(PropertyName = "first")]
        public bool First { get; set; }

        [JsonProperty(PropertyName = "to_id")]
        public string ToId { get; set; }

        [JsonProperty(PropertyName = "from_id")]
        public string FromId { get; set; }
    }
}
