/*
 * Shows the next notification, removes all notifications, or clears the alarm sound.
 */
namespace ObvaTec.Common.Services.Notifications
{
	public interface INotificationDisplayer
	{
		void ShowNextNotification();
		void RemoveAllNotifications ();
		void ClearAlarmSound();
	}
}
