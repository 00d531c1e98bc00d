/*
 * Maps the logged-in user reply. LoggedInUserResult is the root and holds app settings (App), the
 * account (User), a context user name, a base URL, sex and the baseline. The baseline sits two
 * levels deep: "userbaseline" holds an object whose "changeschema" member is read into a
 * UserBaseline through CSJsonData.
 */
using System.Collections.Generic;

using ObvaTec.Common.Model.EarlyDetection;

using Newtonsoft.Json;

namespace ObvaTec.Common.Model.Lin
{
    /// <summary>
    /// Adds one level of nesting so that userbaseline.changeschema deserializes into CSData.
    /// </summary>
    public class CSJsonData
    {
        [JsonProperty("changeschema")]
        public UserBaseline CSData { get; set; }
    }
    
    public class LoggedInUserResult
    {
        [JsonProperty("app")]
        public App App { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }

        [JsonProperty("context_user_name")]
        public string ContextUserName { get; set; }

        [JsonProperty("baseURL")]
        public string BaseUrl { get; set; }

        /// <summary>
        /// SexType is an enum, so Json.NET accepts either its number or its member name here.
        /// </summary>
        [JsonProperty("sex")]
        public SexType Sex { get; set; }

        [JsonProperty("userbaseline")]
        public CSJsonData BaseLine { get; set; }
    }

    public class App
    {
        [JsonProperty("mobile_enabled_module")]
        public List<string> MobileEnabledModules { get; set; }

        [JsonProperty("mobile_refresh_interval")]
        public int MobileRefreshInterval { get; set; }
        
        [JsonProperty("mobile_default_module")]
        public string MobileDefaultModule { get; set; }

        [JsonProperty("cs_disable_medicine")]
        public bool CsDisableMedicine { get; set; }
        /// <summary>
        /// Constants are not serialized, so this string never comes from or goes into the JSON.
        /// </summary>
        public const string COPDMeasurement = "copd_measurement";

      
    }

    public class User
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("admin")]
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Consent is read as an integer rather than as a true/false flag.
        /// </summary>
        [JsonProperty("consent")]
        public int Consent { get; set; }

        [JsonProperty("manage_users")]
        public string ManageUsers { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("user_fullname")]
        public string UserFullName { get; set; }
    }
}
