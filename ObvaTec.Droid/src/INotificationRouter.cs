using ObvaTec.Common.Services.Notifications;

namespace ObvaTec.Droid
{
    /// <summary>
    /// Hands a local notification to the activity in the foreground; false when none takes it.
    /// </summary>
    public interface INotificationRouter
    {
        bool Route(LocalNotification notification);
    }
}
