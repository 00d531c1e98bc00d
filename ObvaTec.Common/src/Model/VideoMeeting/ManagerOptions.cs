using System.Collections.Generic;

namespace ObvaTec.Common.Model.VideoMeeting
{
    public class ManagerOptions
    {
        public bool IgnoreServerCertificateValidation { get; set; }
        public bool Secure { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatic connect to the signaling server.
        /// </summary>
        /// <value>
        /// <c>true</c> if auto connect; otherwise, <c>false</c>.
        /// </value>
        public bool AutoConnect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Upgrade the transport layer if suported by runtime.
        /// </summary>
        /// <value>
        /// <c>true</c> if upgrade; otherwise, <c>false</c>.
        /// </value>
        public bool Upgrade { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Always try to Upgrading transport layer. Default is false.
        /// </summary>
        /// <value>
        /// <c>true</c> if remember upgrade; otherwise, <c>false</c>.
        /// </value>
        public bool RememberUpgrade { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether use .Net HttpClient as HttpClient if not set will use WebClient. Default is false
        /// </summary>
        /// <value>
        ///   <c>true</c> if use httpclient; otherwise, <c>false</c>.
        /// </value>
        public bool Agent { get; set; }

        /// <summary>
        /// Gets or sets the list of AdditionalCookies if exists it Will be attach to request (WebClient/HttpClient)
        /// </summary>
        public Dictionary<string, string> Cookies { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether if [WebClient] force base64 encoding. Default is false.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [force base64]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceBase64 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 
        /// Will be force to use of JS script Hack.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [force jsonp]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceJsonp { get; set; }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the hostname.
        /// </summary>
        /// <value>
        /// The hostname.
        /// </value>
        public string Hostname { get; set; }
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the policy port.
        /// </summary>
        /// <value>
        /// The policy port.
        /// </value>
        public int PolicyPort { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        public int Port { get; set; }
        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        public Dictionary<string, string> Query { get; set; }

        /// <summary>
        /// Gets or sets the query string.
        /// </summary>
        /// <value>
        /// The query string.
        /// </value>
        public string QueryString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [reconnection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reconnection]; otherwise, <c>false</c>.
        /// </value>
        public bool Reconnection { get; set; }
        
        /// <summary>
        /// Gets or sets the reconnection attempts.
        /// </summary>
        /// <value>
        /// The reconnection attempts.
        /// </value>
        public int ReconnectionAttempts { get; set; }

        /// <summary>
        /// Gets or sets the reconnection delay.
        /// </summary>
        /// <value>
        /// The reconnection delay.
        /// </value>
        public long ReconnectionDelay { get; set; }
        
        /// <summary>
        /// Gets or sets the reconnection delay maximum.
        /// </summary>
        /// <value>
        /// The reconnection delay maximum.
        /// </value>
        public long ReconnectionDelayMax { get; set; }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        public long Timeout { get; set; }
        
        /// <summary>
        /// Gets or sets the timestamp parameter.
        /// </summary>
        /// <value>
        /// The timestamp parameter.
        /// </value>
        public string TimestampParam { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether [timestamp requests].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [timestamp requests]; otherwise, <c>false</c>.
        /// </value>
        public bool TimestampRequests { get; set; }

        /// <summary>
        /// Gets or sets the transports.
        /// </summary>
        /// <value>
        /// The transports.
        /// </value>
        public List<string> Transports { get; set; }
    }
}
