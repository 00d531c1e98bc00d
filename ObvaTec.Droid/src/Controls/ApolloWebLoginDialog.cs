/*
 * Collects a user name and password, runs a login against checkingUrl with them and hands the
 * cookie header and credentials to a complete action, whose result decides whether the dialog
 * closes. The url argument is only shown as the message text, and the cancel button closes the
 * dialog and then runs its action.
 */
using System;
using Android.App;
using Android.Widget;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Droid.Controls
{
    /// <summary>
    /// Signs in on the site's login form (url) with the typed user name and password and hands the
    /// session's cookie header for the site (checkingUrl) and the credentials to the complete action.
    /// </summary>
    public class ApolloWebLoginDialog : Dialog
    {
        /// <summary>
        /// These are kept in fields because SignIn, run on every OK press, needs them after the
        /// constructor returns.
        /// </summary>
        private readonly Activity _activity;
        private readonly string _checkingUrl;
        private readonly Func<string, Credentials, bool> _completeAction;
        private readonly TextView _message;
        private readonly EditText _username;
        private readonly EditText _password;
        private readonly Button _loginButton;

        public ApolloWebLoginDialog(Activity activity, string url, string checkingUrl, Func<string, Credentials, bool> completeAction, Action cancelAction) : base(activity)
        {
            _activity = activity;
            _checkingUrl = checkingUrl;
            _completeAction = completeAction;

            Context.SetTheme(Resource.Style.ApolloDialogTheme);
            SetContentView(Resource.Layout.ApolloWebLoginDialog);

            FindViewById<TextView>(Resource.Id.title).Text = "Login".Local();
            _message = FindViewById<TextView>(Resource.Id.dialogMessage);
            _message.Text = url;
            _username = FindViewById<EditText>(Resource.Id.usernameEditText);
            _password = FindViewById<EditText>(Resource.Id.passwordEditText);

            _loginButton = FindViewById<Button>(Resource.Id.yes_button);
            _loginButton.Text = "Ok".Local();
            _loginButton.Click += (s, e) => SignIn();

            var cancelButton = FindViewById<Button>(Resource.Id.no_button);
            cancelButton.Text = "Cancel".Local();
            cancelButton.Click += (s, e) =>
            {
                Dismiss();
                if (cancelAction != null) cancelAction();
            };

            SetCanceledOnTouchOutside(false);
        }

        private void SignIn()
        {
            var credentials = new Credentials(_username.Text, _password.Text);
            var login = new CareSamlLoginFactory().Create(new AuthenticationParameters(_checkingUrl, credentials));
            // Disabling the button until a final state keeps a second login from being started
            // meanwhile.
            _loginButton.Enabled = false;
            // Subscribing before Start keeps an early state change from being missed.
            login.CurrentStateChanged += (s, e) =>
            {
                var state = login.CurrentState;
                // Only Authorised or an error state ends the attempt; any other state is a step
                // along the way.
                if (state != CareSamlLoginState.Authorised && !state.IsErrorState())
                    return;
                // View changes go through RunOnUiThread, as Android views may only be touched from
                // the UI thread; the state is captured first so the posted code uses the state
                // that raised the event.
                _activity.RunOnUiThread(() =>
                {
                    _loginButton.Enabled = true;
                    // ErrorNotAuthorised shows a credentials message and any other error a server
                    // message; a false result from the complete action keeps the dialog open.
                    if (state != CareSamlLoginState.Authorised)
                        _message.Text = (state == CareSamlLoginState.ErrorNotAuthorised ? "Username and Password error" : "Server error").Local();
                    else if (_completeAction == null || _completeAction(login.CookieHeader, credentials))
                        Dismiss();
                });
            };
            login.Start();
        }
    }
}
