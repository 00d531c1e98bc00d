/*
 * Raise wraps the domain and both callbacks in a SimpleWebCredentials and hands it to the Occurred
 * listeners; a listener then calls Use with the cookies and credentials, or Cancel. Without a
 * subscriber Raise does nothing and neither callback ever runs.
 */
using System;
using Cirrious.CrossCore.Core;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Interaction.Auth
{
    public class CollectWebCookiesInteraction : ICollectWebCookiesInteraction
    {
        public void Raise(Domain domain, Action<string, Credentials> onCookies, Action onCancel)
        {
            var request = new SimpleWebCredentials(domain, onCookies, onCancel);
            Occurred?.Invoke(this, new MvxValueEventArgs<IWebCredentials>(request));
        }

        public event EventHandler<MvxValueEventArgs<IWebCredentials>> Occurred;
    }

    /// <summary>
    /// Holds the callbacks only; every Use or Cancel call invokes them again.
    /// </summary>
    public class SimpleWebCredentials : IWebCredentials
    {
        private readonly Action<string, Credentials> _successAction;
        private readonly Action _cancelAction;

        public SimpleWebCredentials(Domain domain, Action<string, Credentials> successAction, Action cancelAction)
        {
            DomainSelected = domain;
            _successAction = successAction;
            _cancelAction = cancelAction;
        }

        public Domain DomainSelected { get; set; }

        public void Cancel()
        {
            _cancelAction();
        }

        public void Use(string cookies, Credentials credentials)
        {
            _successAction(cookies, credentials);
        }
    }
}
