/*
 * Online user entry that uses the same JSON keys as Subscribe, but here UserId is an int, there is
 * no initiator flag, and LastPongTime is a long.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.VideoMeeting
{
    public class OnlineUser
    {
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "isAdmin")]
        public bool IsAdmin { get; set; }

        [JsonProperty(PropertyName = "fullName")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public int UserId { get; set; }

        [JsonProperty(PropertyName = "consent")]
        public int Consent { get; set; }

        [JsonProperty(PropertyName = "lastPongTime")]
        public long LastPongTime { get; set; }
    }
}
