/*
 * Creates the IManager for a web URL with ManagerOptions, the starting point for signalling
 * sockets.
 */
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.VideoMeeting;

namespace ObvaTec.Common.Services.VideoMeeting.Interfaces
{
    public interface IVideoMeetingService
    {
        IManager InstanceManager(string webUrl, ManagerOptions options);
    }
}
