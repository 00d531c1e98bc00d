/*
 * Holds one BMI reading with its target user and the comment and messages attached to it, as a
 * JSON-mapped model that also implements three repository interfaces.
 */
using ObvaTec.Common.Services.Repository;

using Newtonsoft.Json;

using System;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class BMIData : ISyncModel, ICSVTable, IEarlyDetection
    {
        #region ICSVTable        

        /// <summary>
        /// JsonIgnore keeps the local Id out of the JSON in both directions, so a server payload
        /// never sets it.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }

        [JsonProperty("weight")]
        public float Weight { get; set; }

        [JsonProperty("height")]
        public float Height { get; set; }

        [JsonProperty("for_user")]
        public string User { get; set; }
        #endregion

        #region ISyncModel

        /// <summary>
        /// In Json.NET, JsonIgnore takes precedence over JsonProperty, so sync_date is neither
        /// written nor read.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("sync_date")]
        public DateTime? SyncDate { get; set; }

        #endregion

        #region IEarlyDetection

        [JsonProperty("comment")]
        public string Comment
        {
            get;
            set;
        }

        [JsonProperty("messages")]
        public String[] Messages
        {
            get;
            set;
        }

        #endregion

        #region ICSVTable
        /// <summary>
        /// The fixed label "BMI" is the same for every instance, and JsonIgnore keeps it out of the
        /// payload.
        /// </summary>
        [JsonIgnore]
        public string TypeName { get { return "BMI"; } }
        #endregion
    }
}
