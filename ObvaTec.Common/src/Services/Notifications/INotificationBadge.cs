/*
 * Sets the app badge number, a value that IAppSettings also keeps as BadgeCount.
 */
namespace ObvaTec.Common.Services.Notifications
{
    public interface INotificationBadge
    {
        void SetCount(int count);
    }
}
