/*
 * A single JSON envelope for video meeting signalling. Besides sender, receiver and meeting
 * fields, it can carry an SDP description, an ICE candidate, lists of users and many boolean
 * flags, each naming a kind of event or request. Because the class is opt-in, only members marked
 * with JsonProperty are serialized, and every member here has one.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.VideoMeeting
{
    /// <summary>
    /// Under OptIn, a new property without JsonProperty would be left out of both reading and
    /// writing.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MeetingRequest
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

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "user_hash")]
        public string UserHash { get; set; }

        /// <summary>
        /// Userid and Roomid use the lower-case keys "userid" and "roomid" without underscores,
        /// unlike "user_hash" and "meeting_id".
        /// </summary>
        [JsonProperty(PropertyName = "userid")]
        public string Userid { get; set; }

        [JsonProperty(PropertyName = "roomid")]
        public string Roomid { get; set; }

        [JsonProperty(PropertyName = "meeting_id")]
        public string MeetingId { get; set; }
        
        /// <summary>
        /// Every flag is a plain bool, so on read an absent flag and an explicit false give the
        /// same value.
        /// </summary>
        [JsonProperty(PropertyName = "broadcasting")]
        public bool Broadcasting { get; set; }
        
        [JsonProperty(PropertyName = "initiator")]
        public bool Initiator { get; set; }
        
        [JsonProperty(PropertyName = "host")]
        public bool Host { get; set; }
        
        [JsonProperty(PropertyName = "participationRequest")]
        public bool ParticipationRequest { get; set; }

        [JsonProperty(PropertyName = "register")]
        public bool Register { get; set; }

        /// <summary>
        /// The nested Sdp and Candidate objects stay null unless the payload contains them.
        /// </summary>
        [JsonProperty(PropertyName = "sdp")]
        public Sdp sdp { get; set; }

        [JsonProperty(PropertyName = "candidate")]
        public Candidate candidate { get; set; }

        [JsonProperty(PropertyName = "user_registered")]
        public bool UserRegistered { get; set; }
        
        [JsonProperty(PropertyName = "leaving")]
        public bool Leaving { get; set; }

        /// <summary>
        /// UsersAlreadyInRoom and Data both deserialize into Subscribe arrays, so they use
        /// Subscribe's opt-in key names, where userId is a string.
        /// </summary>
        [JsonProperty(PropertyName = "users_already_in_room")]
        public Subscribe[] UsersAlreadyInRoom { get; set; }
        
        [JsonProperty(PropertyName = "online_users")]
        public bool OnlineUsers { get; set; }
        
        [JsonProperty(PropertyName = "data")]
        public Subscribe[] Data { get; set; }
        
        [JsonProperty(PropertyName = "kicked")]
        public bool Kicked { get; set; }

        [JsonProperty(PropertyName = "meeting_ending")]
        public bool MeetingEnding { get; set; }
        
        [JsonProperty(PropertyName = "conferencing")]
        public bool Conferencing { get; set; }

        /// <summary>
        /// Newcomer and MessageFor are plain strings, not user objects.
        /// </summary>
        [JsonProperty(PropertyName = "newcomer")]
        public string Newcomer { get; set; }

        [JsonProperty(PropertyName = "messageFor")]
        public string MessageFor { get; set; }

        [JsonProperty(PropertyName = "isRoomFull")]
        public bool IsRoomFull { get; set; }

        [JsonProperty(PropertyName = "getOnlineUsers")]
        public bool GetOnlineUsers { get; set; }

        [JsonProperty(PropertyName = "app_id")]
        public string AppId { get; set; }

        [JsonProperty(PropertyName = "starting_broadcasting")]
        public bool StartingBroadcasting { get; set; }

        [JsonProperty(PropertyName = "stop_share_screen")]
        public bool StopShareScreen { get; set; }

        [JsonProperty(PropertyName = "request_share_screen")]
        public bool RequestShareScreen { get; set; }

        [JsonProperty(PropertyName = "sharing_init")]
        public bool SharingInit { get; set; }

        [JsonProperty(PropertyName = "sharing_stoped")]
        public bool SharingStoped { get; set; }

        /// <summary>
        /// Screen sharing and form sharing requests are separate flags, so more than one of them
        /// can be true in a single message.
        /// </summary>
        [JsonProperty(PropertyName = "request_form_sharing")]
        public bool RequestFormSharing { get; set; }
    }
}
