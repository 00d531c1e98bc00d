/*
 * Schedules local notifications with optional sound and a nullable badge number. It cancels them
 * by event id or message id, or cancels the download notification.
 */
namespace ObvaTec.Common.Services.Notifications
{
	public interface INotificationRegistry
	{
		void CancelDownloadNotification();
		void Schedule(string alertAction, string alertBody, bool includeSound, int? appplicationIconBadgeNumber, LocalNotification notification);
        void CancelForEventId(int id);
        void CancelForMessageId(int id);
	}
}
