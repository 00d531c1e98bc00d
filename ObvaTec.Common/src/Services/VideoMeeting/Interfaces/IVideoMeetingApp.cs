/*
 * Controls a video meeting. Signalling and the conference are each started and stopped with a
 * string callback, users are invited or called, and a form-sharing view is opened, shown, hidden
 * and closed. OnlineUsers and isConnected expose the current state.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model.VideoMeeting;

namespace ObvaTec.Common.Services.VideoMeeting.Interfaces
{
    public interface IVideoMeetingApp
    {
        void LeaveMeeting();

        void OpenFormSharing(string url);

        void CloseFormSharing();

        void ShowFormSharing();

        void HideFormSharing();

        /// <summary>
        /// callbackAction is optional and defaults to null; args come last as params.
        /// </summary>
        void Alert(string format, Action callbackAction = null, params object[] args);

        void StartSignalling(Action<string> callback);

        void StopSignalling(Action<string> callback);

        void InviteUser(string user);

        /// <summary>
        /// StartConference and StopConference follow the same string-callback pattern as
        /// StartSignalling and StopSignalling above.
        /// </summary>
        void StartConference(Action<string> callback); // videochat

        void StopConference(Action<string> callback); // videochat

        void UseNextVideoDevice();

        List<OnlineUser> OnlineUsers { get; }

        void CallTo(string to, string toUsername, string toUserFullname, bool newMeeting);

        /// <summary>
        /// Reports through an Action&lt;object&gt;, unlike the string callbacks above.
        /// </summary>
        void CallToCallCenter(Action<object> callbacks);

        bool isConnected { get; }
    }
}
