/*
 * Raise names the element to scroll to; payload ScrollToMessage.
 */
namespace ObvaTec.Common.Interaction.ScrollTo
{
    public interface IScrollToInteraction : IInteractionEvent<ScrollToMessage>
    {
        void Raise(string elementName);
    }
}
