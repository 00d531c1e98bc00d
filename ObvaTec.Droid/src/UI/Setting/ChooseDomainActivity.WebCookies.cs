using Cirrious.CrossCore.Core;
using ObvaTec.Common;
using ObvaTec.Droid.UI.Utils;

namespace ObvaTec.Droid.UI.Setting
{
    public partial class ChooseDomainActivity
    {
        /// <summary>
        /// Asks for the web sign-in of the selected site, once at a time and only while the screen is showing.
        /// </summary>
        private void AuthenticationWebCookiesRequested(object sender, MvxValueEventArgs<IWebCredentials> e)
        {
            var domain = e.Value.DomainSelected;
            if (!_resumed || _showingCredentialsDialog || domain == null)
                return;

            _showingCredentialsDialog = true;
            AlertView.ShowLoginWeb(domain.SiteUrl + "user/login", domain.SiteUrl,
                (cookies, credentials) =>
                {
                    _showingCredentialsDialog = false;
                    e.Value.Use(cookies, credentials);
                    return true;
                },
                () =>
                {
                    _showingCredentialsDialog = false;
                    e.Value.Cancel();
                });
        }
    }
}
