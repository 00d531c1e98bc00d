/*
 * Message payload with the text, employee and citizen ids, and an array of recipient ids
 * serialized as "to".
 */
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class SentMessage
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("employee")]
        public int Employee { get; set; }

        [JsonProperty("citizen")]
        public int Citizen { get; set; }

        [JsonProperty("to")]
        public int[] To { get; set; }
    }
}
