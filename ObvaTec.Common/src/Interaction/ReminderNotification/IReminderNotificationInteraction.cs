/*
 * Raise takes one int id; payload type ReminderNotificationMessage.
 */
namespace ObvaTec.Common.Interaction.ReminderNotification
{
    public interface IReminderNotificationInteraction : IInteractionEvent<ReminderNotificationMessage>
    {
        void Raise(int id);
    }
}
