/*
 * Represents a message with its sender, send time, acknowledgement and sync state. The text is
 * stored raw. MessageText returns it with line breaks turned into <br/> tags, and MessageTextList
 * turns those tags and bold tags into spaces for single-line display.
 */
using System;

using ObvaTec.Common.Services.Repository;

using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class Message : ICSVTable, ISyncModel
    {
        private string _messageText;

        [JsonProperty("id")]
        public int Id
        {
            get;
            set;
        }

        [JsonProperty("senttime")]
        public DateTime Senttime
        {
            get;
            set;
        }

        [JsonProperty("sender")]
        public string Sender
        {
            get;
            set;
        }

        [JsonProperty("message")]
        public string MessageText
        {
            get 
            {
                // Both the two-character sequence backslash-n and real newlines become <br/>.
                // Because Json.NET serializes through this getter, outgoing JSON also carries the
                // tags.
                return _messageText?.Replace("\\n", "<br/>").Replace("\n","<br/>");
            }
            set 
            {
                _messageText = value;
            }
        }

        public string MessageTextList
        {
            get 
            {
				// Example: "Hi\n<b>you</b>" becomes "Hi<br/><b>you</b>" in MessageText and then
				// "Hi  you " here, with one space for each removed tag.
				return MessageText?.Replace("<br/>", " ").Replace("<b>", " ").Replace("</b>", " "); 
            }
        }

        [JsonProperty("acknowledged")]
        public int Acknowledged
        {
            get;
            set;
        }

        [JsonProperty("sender_id")]
        public int SenderId
        {
            get;
            set;
        }

        public bool PendingToSync { get; set; }

        #region ISyncModel

        [JsonIgnore]
        public DateTime? SyncDate { get; set; }

        [JsonIgnore]
        public string TypeName { get { return "Message"; } }

        #endregion
    }
}
