/*
 * Login reply model that binds user name, full name, id, guest and admin flags, and language to
 * their JSON members.
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.Lin
{
    public class LoggedInResponse
    {
        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("fullname")]
        public string FullName { get; set; }

        [JsonProperty("isGuest")]
        public bool IsGuest { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("isAdmin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// With no JsonProperty, Json.NET binds this property to a member named "Error" by its own
        /// name.
        /// </summary>
        public string Error { get; set; }
    }
    
}
