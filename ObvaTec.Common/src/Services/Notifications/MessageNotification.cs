/*
 * Notification payload identifying a received message, with its text and sender.
 */
namespace ObvaTec.Common.Services.Notifications
{
    public class MessageNotification : LocalNotification
    {
        public int MessageId { get; set; }
        public string MessageText { get; set; }
        public string MessageSender { get; set; }
    }
}
