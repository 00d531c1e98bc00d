/*
 * Adapts a Socket.IO client socket to ISocket by forwarding every call unchanged. The On overloads
 * register handlers with or without the event payload, Emit and Send pass requests on as given,
 * and Open and Close control the underlying connection.
 */
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using Quobject.EngineIoClientDotNet.ComponentEmitter;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;
using System;

namespace ObvaTec.Droid.Service.VideoMeeting
{
    public class Socket : ISocket
    {
        Quobject.SocketIoClientDotNet.Client.Socket _socket;

        public Socket(Quobject.SocketIoClientDotNet.Client.Socket socket)
        {
            _socket = socket;
        }

        public void On(string eventName, Action fn)
        {
            _socket.On(eventName, fn);
        }

        /// <summary>
        /// Handlers receive whatever payload object the Socket.IO client delivers for the event.
        /// </summary>
        public void On(string eventName, Action<object> fn)
        {
            _socket.On(eventName, fn);
        }

        public void Emit(string eventName)
        {
            _socket.Emit(eventName);
        }

        public void Emit(string eventName, object request)
        {
            _socket.Emit(eventName, request);
        }

        public void Send(object request)
        {
            _socket.Send(request);
        }

        public void Open()
        {
            _socket.Open();
        }

        public void Close()
        {
            _socket.Close();
        }
    }
}
