/*
 * Opens web pages in the app. The activities, portal and results pages take an authentication
 * method, which the implementation calls with an Action and an Action<bool>.
 */
using System;
namespace ObvaTec.Common.Services
{
    public interface IWebCareService
    {
        void ShowMyActivities(Action<Action, Action<bool>> authenticationMethod);

        void ShowMyActivities(Action<Action, Action<bool>> authenticationMethod, string userId);

        void ShowWebPortal(Action<Action, Action<bool>> authenticationMethod);

        void ShowResults(Action<Action, Action<bool>> authenticationMethod, string userId);

        /// <summary>
        /// Plain pages open from a URL alone, with an optional title in the overload below.
        /// </summary>
        void ShowWebPage(string url);

        void ShowWebPage(string url, string title);
    }
}
