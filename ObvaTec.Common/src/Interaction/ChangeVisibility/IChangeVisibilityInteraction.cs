/*
 * Raise takes several field names, one answer name and a visibility state.
 */
namespace ObvaTec.Common.Interaction.ChangeVisibility
{
    public interface IChangeVisibilityInteraction : IInteractionEvent<ChangeVisibilityMessage>
    {
        void Raise(string[] fieldName, string anserName, bool visibilityState);
    }
}
