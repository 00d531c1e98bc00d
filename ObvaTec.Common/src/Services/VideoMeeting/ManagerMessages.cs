/*
 * Event name strings for connection-manager events, covering opening, closing, packets, errors,
 * connect failures and the reconnect cycle. They are static readonly rather than const, so other
 * assemblies read the values at run time instead of copying them in at compile time.
 */
namespace ObvaTec.Common.Services.VideoMeeting
{
    public static class ManagerMessages
    {        
        public static readonly string EVENT_OPEN = "open";
        public static readonly string EVENT_CLOSE = "close";
        public static readonly string EVENT_PACKET = "packet";
        public static readonly string EVENT_ERROR = "error";
        public static readonly string EVENT_CONNECT_ERROR = "connect_error";
        public static readonly string EVENT_CONNECT_TIMEOUT = "connect_timeout";
        public static readonly string EVENT_RECONNECT = "reconnect";
        public static readonly string EVENT_RECONNECT_ERROR = "reconnect_error";
        public static readonly string EVENT_RECONNECT_FAILED = "reconnect_failed";
        public static readonly string EVENT_RECONNECT_ATTEMPT = "reconnect_attempt";
        public static readonly string EVENT_RECONNECTING = "reconnecting";
    }
}
