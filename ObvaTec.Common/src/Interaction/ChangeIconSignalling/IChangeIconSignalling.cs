/*
 * Bool payload event; Raise's online flag defaults to true.
 */
namespace ObvaTec.Common.Interaction.ChangeIconSignalling
{
    public interface IChangeIconSignalling : IInteractionEvent<bool>
    {
        void Raise(bool online = true);
    }
}
