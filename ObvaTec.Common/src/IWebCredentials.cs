/*
 * Declares a credentials holder with a selected domain that is either cancelled or used with
 * cookies and credentials.
 */
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Model;


namespace ObvaTec.Common
{
    public interface IWebCredentials
    {
        Domain DomainSelected { get; set; }
        void Cancel();
        void Use(string cookies, Credentials credentials);
    }
}
