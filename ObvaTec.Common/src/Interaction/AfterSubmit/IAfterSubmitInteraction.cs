/*
 * Adds a parameterless Raise to the non-generic IInteractionEvent.
 */
namespace ObvaTec.Common.Interaction.AfterSubmit
{
    public interface IAfterSubmitInteraction : IInteractionEvent
    {
        void Raise();
    }
}
