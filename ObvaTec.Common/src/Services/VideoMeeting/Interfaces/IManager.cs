/*
 * IManager opens an ISocket for a URL. The socket registers handlers by event name, with or
 * without a payload, and emits events with or without a request object. It also sends raw requests
 * and opens or closes the connection.
 */
using System;
using ObvaTec.Common.Model.VideoMeeting;

namespace ObvaTec.Common.Services.VideoMeeting.Interfaces
{
    public interface IManager
    {
        ISocket Socket(string url);
    }

    public interface ISocket
    {
        void On(string eventName, Action fn);
        void On(string eventName, Action<object> fn);
        void Emit(string eventName);
        void Emit(string eventName, object request);
        void Send(object request);
        void Open();
        void Close();
    }
}
