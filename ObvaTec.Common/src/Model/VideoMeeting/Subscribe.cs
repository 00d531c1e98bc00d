/*
 * A participant entry in the meeting user lists, read opt-in by JSON name. It holds the user name,
 * an admin flag, the user id as a string, the last pong time, an initiator flag and a consent
 * code.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.VideoMeeting
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Subscribe
    {
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "isAdmin")]
        public bool IsAdmin { get; set; }

        /// <summary>
        /// The JSON key is "fullName" while the property is named Fullname, and binding follows the
        /// attribute.
        /// </summary>
        [JsonProperty(PropertyName = "fullName")]
        public string Fullname { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "lastPongTime")]
        public long LastPongTime { get; set; }

        [JsonProperty(PropertyName = "initiator")]
        public bool Initiator { get; set; }

        [JsonProperty(PropertyName = "consent")]
        public int Consent { get; set; }
    }
}
