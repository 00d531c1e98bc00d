/*
 * Raise names a list and a nothingIndex; allList defaults to false.
 */
namespace ObvaTec.Common.Interaction.UnSelectAll
{
    public interface IUnSelectListInteraction : IInteractionEvent<UnSelectListMessage>
    {
        void Raise(string listName, int nothingIndex, bool allList = false);
    }
}
