/*
 * Parameterless Raise over the non-generic IInteractionEvent.
 */
namespace ObvaTec.Common.Interaction.ManualInput
{
    public interface IManualInputInteraction : IInteractionEvent
    {
        void Raise();
    }
}
