/*
 * Declares the two ways a credentials request is answered: cancel it, or use the given
 * credentials.
 */
namespace ObvaTec.Common.Interaction.Auth
{
    public interface IUseCredentials
    {
        void Cancel();
        void Use(Credentials credentials);
    }
}
