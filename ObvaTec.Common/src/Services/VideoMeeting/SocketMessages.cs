/*
 * Event name strings for socket-level events: connect, disconnect, error and message are defined
 * here, while the connect-failure and reconnect names alias the ManagerMessages fields, so both
 * classes share those values. Reading ManagerMessages during this class's static initialization
 * runs its initializer first, so the aliased fields are never null.
 */
namespace ObvaTec.Common.Services.VideoMeeting
{
    public static class SocketMessages
    {        
        public static readonly string EVENT_CONNECT = "connect";
        public static readonly string EVENT_DISCONNECT = "disconnect";
        public static readonly string EVENT_ERROR = "error";                    
        public static readonly string EVENT_MESSAGE = "message";                
        public static readonly string EVENT_CONNECT_ERROR = ManagerMessages.EVENT_CONNECT_ERROR;
        public static readonly string EVENT_CONNECT_TIMEOUT = ManagerMessages.EVENT_CONNECT_TIMEOUT;
        public static readonly string EVENT_RECONNECT = ManagerMessages.EVENT_RECONNECT;
        public static readonly string EVENT_RECONNECT_ERROR = ManagerMessages.EVENT_RECONNECT_ERROR;
        public static readonly string EVENT_RECONNECT_FAILED = ManagerMessages.EVENT_RECONNECT_FAILED;
        public static readonly string EVENT_RECONNECT_ATTEMPT = ManagerMessages.EVENT_RECONNECT_ATTEMPT;
        public static readonly string EVENT_RECONNECTING = ManagerMessages.EVENT_RECONNECTING;
    }
}
