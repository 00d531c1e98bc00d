using Cirrious.MvvmCross.Plugins.Messenger;

namespace ObvaTec.Common.Services.VideoMeeting
{
    /// <summary>
    /// Published when the list of online users has been refreshed.
    /// </summary>
    public class NewUsersOnline : MvxMessage
    {
        public NewUsersOnline(object sender) : base(sender)
        {
        }
    }
}
