/*
 * Parameterless Raise over the non-generic IInteractionEvent.
 */
namespace ObvaTec.Common.Interaction.BeforeSubmit
{
    public interface IBeforeSubmitInteraction : IInteractionEvent
    {
        void Raise();
    }
}
