/*
 * Stores a log text with the user's comment and flags as a local row that can be synced; SyncDate
 * is nullable and Id is kept out of JSON.
 */
using System;
using System.Net.Http;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model
{
    public class LogReport : ISyncModel, ICSVTable
	{
        [JsonIgnore]
        public int Id { get; set; }
        public DateTime? SyncDate { get; set; }

        public string Log { get; set; }

        public string UserComment { get; set; }

        public string Flags { get; set; }

        /// <summary>
        /// Constant type label, the same for every instance.
        /// </summary>
        public string TypeName { get { return "LogReport"; } }
	}
}
