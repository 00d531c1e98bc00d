/*
 * Implementers receive a visibility flag through one method that returns nothing.
 */
namespace ObvaTec.Common.ViewModels.Questions
{
    public interface IVisibleAware
    {
        void IsVisible(bool isVisible);
    }
}
