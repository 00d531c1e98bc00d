/*
 * Encrypts a password with a salt text, and decrypts a stored string.
 */
namespace ObvaTec.Common.Services.Security
{
    public interface ISecurityService
    {
        string Decrypt(string stored);

        string Encrypt(string password, string saltText);
    }
}
