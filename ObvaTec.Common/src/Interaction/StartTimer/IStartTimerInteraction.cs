/*
 * Raise carries one bool, started; payload StartTimerMessage.
 */
namespace ObvaTec.Common.Interaction.StartTimer
{
    public interface IStartTimerInteraction : IInteractionEvent<StartTimerMessage>
    {
        void Raise(bool started);
    }
}
