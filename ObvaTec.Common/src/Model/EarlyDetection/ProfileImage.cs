/*
 * Carries an id and the last time a profile image changed, read from and written to JSON under
 * snake_case names.
 */
using Newtonsoft.Json;
using System;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class ProfileImage
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "profile_image_modified")]
        public DateTime? ProfileImageModified { get; set; }
    }
}
