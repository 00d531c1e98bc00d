/*
 * A to-do list header mapped from JSON, with an id, title, modification time, completion value and
 * note.
 */
using System;

using ObvaTec.Common.Services.Repository;

using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    /// <summary>
    /// Model class
    /// </summary>
    public class TodoList : ICSVTable
    {
        /// <summary>
        /// Unlike the early detection models, Id here is read from and written to JSON as "id".
        /// </summary>
        [JsonProperty("id")]
        public int Id
        {
            get;
            set;
        }

        [JsonProperty("title")]
        public string Title
        {
            get;
            set;
        }

        [JsonProperty("date_modified")]
        public DateTime DateModified
        {
            get;
            set;
        }

        /// <summary>
        /// Completion is held as an int rather than a bool.
        /// </summary>
        [JsonProperty("completed")]
        public int Completed
        {
            get;
            set;
        }

        [JsonProperty("note")]
        public string Note
        {
            get;
            set;
        }
    }
}
