using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Model.VideoMeeting;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.VideoMeeting.Interfaces;


namespace ObvaTec.Common
{
    /// <summary>
    /// Chooses the call-centre admin on duty who takes the next video call. The admins on duty are the
    /// usernames the server lists, in its order; each call goes to the admin after the one called last, and
    /// back to the first after the last one, so repeated calls pass along the admins on duty. The admin's id
    /// and full name come from the online users the signalling knows; an admin not among them keeps the
    /// username as the name.
    /// </summary>
    public class CallCenterService : ICallCenterService
    {
        private readonly IVideoMeetingApp _videoMeetingApp;

        private string _lastCalled;

        public CallCenterService(IVideoMeetingApp videoMeetingApp)
        {
            _videoMeetingApp = videoMeetingApp;
        }

        public void NextCallAdminCandidate(List<string> candidate, Action<NextCallAdminCandidate> callbackOK, Action<string> callbackNoDuty, Action<string> callbackError)
        {
            NextCallAdminCandidate next;
            try
            {
                var onDuty = candidate.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                if (onDuty.Count == 0)
                {
                    callbackNoDuty("NobodyOnDuty".Local());
                    return;
                }

                var username = onDuty[(onDuty.IndexOf(_lastCalled) + 1) % onDuty.Count];
                var user = (_videoMeetingApp.OnlineUsers ?? new List<OnlineUser>()).FirstOrDefault(x => x.Username == username);
                next = new NextCallAdminCandidate
                {
                    UserId = user != null ? user.UserId : 0,
                    Username = username,
                    FullName = user != null && !string.IsNullOrWhiteSpace(user.FullName) ? user.FullName : username
                };
                _lastCalled = username;
            }
            catch (Exception ex)
            {
                callbackError(ex.Message);
                return;
            }

            callbackOK(next);
        }
    }
}
