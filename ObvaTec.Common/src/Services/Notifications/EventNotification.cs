/*
 * Notification payload naming the event to remind about and its summary text.
 */
namespace ObvaTec.Common.Services.Notifications
{
    public class EventNotification : LocalNotification
    {
        public int EventId { get; set; }
        public string Summary { get; set; }
    }
}
