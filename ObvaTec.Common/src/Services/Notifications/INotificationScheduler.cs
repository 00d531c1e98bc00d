/*
 * Plans local notifications for sync, upcoming events and new messages. It marks event or message
 * notifications as acknowledged, and clears either all notifications or one event's alarm.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.Notifications
{
	public interface INotificationScheduler
	{
		void ScheduleSyncronizeNotification();

		void SetupNextBatchOfEventNotification();

		void SetupNewMessagesNotification();

		void MarkEventNotificationAsAcknowledged(Event e);

		void MarkMessageNotificationAsAcknowledged(Message m);

		void RemoveAllNotifications();

		void ClearAnyAlarmForEvent(Event e);
	}
}
