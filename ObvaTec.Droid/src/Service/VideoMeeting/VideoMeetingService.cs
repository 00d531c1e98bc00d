/*
 * Builds the socket.io client manager used for video meeting signalling from a site URL and the
 * portable manager options.
 */
using System;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;
using Quobject.SocketIoClientDotNet.Client;

namespace ObvaTec.Droid.Service.VideoMeeting
{
    /// <summary>
    /// Opens a socket.io manager on the site for the signalling namespaces.
    /// </summary>
    public class VideoMeetingService : IVideoMeetingService
    {
        public IManager InstanceManager(string webUrl, ManagerOptions options)
        {
            // A relative or malformed URL throws here, before any manager is made.
            var uri = new Uri(webUrl);
            return new Manager(new Quobject.SocketIoClientDotNet.Client.Manager(uri, new IO.Options
            {
                AutoConnect = options.AutoConnect,
                Upgrade = options.Upgrade,
                RememberUpgrade = options.RememberUpgrade,
                Secure = options.Secure && uri.Scheme == "https",
                IgnoreServerCertificateValidation = options.IgnoreServerCertificateValidation
            }));
        }
    }
}
