/*
 * Wraps a Socket.IO client Manager behind IManager, returning each socket opened for a URL inside
 * this namespace's Socket adapter.
 */
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using Quobject.SocketIoClientDotNet.Client;

namespace ObvaTec.Droid.Service.VideoMeeting
{
    public class Manager : IManager
    {
        Quobject.SocketIoClientDotNet.Client.Manager _manager;

        public Manager(Quobject.SocketIoClientDotNet.Client.Manager manager)
        {
            _manager = manager;
        }

        public ISocket Socket(string url)
        {
            return new Socket(_manager.Socket(url));
        }
    }
}
