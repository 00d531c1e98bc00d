using System;

using ObvaTec.Common.Services.Repository;

using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class TodoListItem : ICSVTable
    {
        [JsonProperty("id")]
        public int Id
        {
            get;
            set;
        }

        [JsonProperty("todolist_id")]
        public int TodolistId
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

        [JsonProperty("completed")]
        public int Completed
        {
            get;
            set;
        }

        [JsonProperty("iconname")]
        public string Iconname
        {
            get;
            set;
        }

        /// <summary>
        /// Dirty has no JsonProperty and the class is not opt-in, so Json.NET still writes it out
        /// as "Dirty".
        /// </summary>
        public bool Dirty { get; set; }
    }
}
