/*
 * Opens care portal pages inside the app after an authentication step. Each Show method hands the
 * caller's authentication method an action that navigates, plus null as the second argument. The
 * page therefore opens only if, and when, that method runs the action. Navigation goes through the
 * CarePresenter singleton, using a ShowWebUrlHint that carries the URL and a localized title.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ObvaTec.Common.Services;
using System;
using System.Threading;

namespace ObvaTec.Droid.Services
{
    public class DroidWebCareService : IWebCareService
    {
        private IAppSettings _appSettings;
        public DroidWebCareService()
        {
            _appSettings = Mvx.Resolve<IAppSettings>();
        }

        public void ShowMyActivities(Action<System.Action, System.Action<bool>> authenticationMethod)
        {
            authenticationMethod(() =>
                {
                    ShowWebPage(_appSettings.MyActivitiesWeb, 
                        "MyActivities".Local());
                }, null);
        }

        /// <summary>
        /// Opens the generic activities page first and then the page for the given userId, both
        /// under the same localized title.
        /// </summary>
        public void ShowMyActivities(Action<System.Action , System.Action<bool>> authenticationMethod, string userId)
        {
            authenticationMethod(() =>
                {
                    ShowWebPage(_appSettings.MyActivitiesWeb, "MyActivities".Local());
                    // Blocks the thread that runs the action for one second between the generic
                    // page and the user-specific one.
                    Thread.Sleep(1000);
                    ShowWebPage(_appSettings.MyActivitiesWebForUser(userId), "MyActivities".Local());
                }, null);
        }

        public void ShowWebPortal(Action<System.Action, System.Action<bool>> authenticationMethod)
        {
            authenticationMethod(() =>
                {
                    ShowWebPage(_appSettings.WebHomePage, "Webportal".Local());
                }, null);
        }

        /// <summary>
        /// The results URL is built by the settings from userId.
        /// </summary>
        public void ShowResults(Action<System.Action, System.Action<bool>> authenticationMethod, string userId)
        {
            authenticationMethod(() =>
                {
                    ShowWebPage(_appSettings.ResultsWeb(userId), "Results".Local());
                }, null);
            
        }

        public void ShowWebPage( string url)
        {
            // With no title given, the hint carries an empty string.
            this.ShowWebPage(url, string.Empty);
        }

        /// <summary>
        /// The registered ICarePresenter has to be a CarePresenter, because ChangePresentation is
        /// called on the cast result.
        /// </summary>
        public void ShowWebPage(string url, string title)
        {
            ((Mvx.GetSingleton<ICarePresenter>() as CarePresenter)).ChangePresentation(new ObvaTec.Common.Services.ShowWebUrlHint(url, title));
        }
    }
}
