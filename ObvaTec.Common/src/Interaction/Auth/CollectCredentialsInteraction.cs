/*
 * Asks the UI layer for credentials. Raise wraps the success and cancel callbacks in a
 * SimpleUseCredentials and passes it to Occurred subscribers, which later call Use or Cancel on it
 * to resume the caller. If nobody is subscribed, neither callback ever runs.
 */
using System;
using Cirrious.CrossCore.Core;

namespace ObvaTec.Common.Interaction.Auth
{
    public class CollectCredentialsInteraction : ICollectCredentialsInteraction
    {
        public void Raise(Action<Credentials> successAction, Action cancelAction)
        {
            var request = new SimpleUseCredentials(successAction, cancelAction);

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            EventHandler<MvxValueEventArgs<IUseCredentials>> handler = Occurred;
            if (handler != null)
                handler(this, new MvxValueEventArgs<IUseCredentials>(request));
        }

        public event EventHandler<MvxValueEventArgs<IUseCredentials>> Occurred;
    }

    /// <summary>
    /// Immutable pair of user name and password.
    /// </summary>
    public class Credentials
    {
        public Credentials(string userName, string password)
        {
            Password = password;
            UserName = userName;
        }

        public string UserName { get; private set; }
        public string Password { get; private set; }
    }

    public class SimpleUseCredentials : IUseCredentials
    {
        private readonly Action<Credentials> _successAction;
        private readonly Action _cancelAction;

        public SimpleUseCredentials(Action<Credentials> successAction, Action cancelAction)
        {
            _successAction = successAction;
            _cancelAction = cancelAction;
        }

        public void Cancel()
        {
            // Both actions are invoked without a null check, so a subscriber calling Cancel or Use
            // needs the matching callback to have been supplied.
            _cancelAction();
        }

        public void Use(Credentials credentials)
        {
            _successAction(credentials);
        }
    }
}
