/*
 * Parameterless Raise over IInteractionEvent; ResetFormInteraction implements it.
 */
namespace ObvaTec.Common.Interaction.ResetForm
{
    public interface IResetFormInteraction : IInteractionEvent
    {
        void Raise();
    }
}
