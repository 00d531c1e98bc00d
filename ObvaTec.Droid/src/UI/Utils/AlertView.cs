/*
 * Shows modal dialogs from any code without needing a caller-supplied context. Each Show method
 * resolves the current top activity through MvvmCross and builds one of the app's dialog types on
 * it. It shows the dialog only if that activity is not finishing; the exception is ShowProgress,
 * which updates a progress dialog that is already showing. The confirm, yes/no, login, web-login,
 * detail and list dialogs share the _dialog field, which Close dismisses and disposes. The
 * progress dialog has its own field, so updates can reach it while other dialogs come and go. All
 * state is static and shared by every screen.
 */
using System;
using System.Net.Mime;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.Interaction.Auth;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.UI.Utils
{
    public static class AlertView
    {
        #region Variables

        /// <summary>
        /// Holds only the most recently built non-progress dialog. Building a new one replaces the
        /// reference without dismissing the earlier dialog, so Close acts only on the latest.
        /// </summary>
        private static Dialog _dialog;
        /// <summary>
        /// Kept apart from _dialog so repeated ShowProgress calls update one dialog instead of
        /// building new ones.
        /// </summary>
        private static ApolloProgressDialog _progressDialog;

        #endregion Variables

        #region Methods

        public static void Show(string title, string message, string button = null, Action onFinishAction = null)
        {
           
            // A null button falls back to the localized Close text, so Show("Error", "Timeout")
            // shows a single Close button and has no finish action.
            button = button ?? "Close".Local();
            ShowConfirm(title, message, button, onFinishAction);
        }
        
        public static void Show(string title, string message, MvxColor color, string button = null, Action onFinishAction = null)
        {
            button = button ?? "Close".Local();
            ShowConfirm(title, message, color, button, onFinishAction);
        }
       
        public static void ShowConfirm(string title, string message, string confirmButtonText = null, Action confirmAction = null)
        {
            // The dialog is tied to whichever activity is on top at call time, not to the caller.
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            _dialog = new ApolloConfirmDialog(androidCurrentTopActivity.Activity, title, message, confirmButtonText, confirmAction);

            // Showing a dialog on a finishing activity can fail for lack of a valid window. In
            // that case the dialog is still built and stored, but never shown.
            if (!androidCurrentTopActivity.Activity.IsFinishing )
                _dialog.Show();
        }

        

        public static void ShowConfirm(string title, string message, MvxColor color, string confirmButtonText = null, Action confirmAction = null)
        {
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            _dialog = new ApolloConfirmDialog(androidCurrentTopActivity.Activity, title, message, color, confirmButtonText, confirmAction);

            if (!androidCurrentTopActivity.Activity.IsFinishing)
                _dialog.Show();
        }

        public static void ShowYesNo(string title, string message, string yesButtonText = null, string noButtonText = null,
            Action yesAction = null, Action noAction = null)
        {
            

            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            _dialog = new ApolloYesNoDialog(androidCurrentTopActivity.Activity, title, message, yesButtonText, noButtonText,
                yesAction, noAction);
            
            if (!androidCurrentTopActivity.Activity.IsFinishing)
                _dialog.Show();
        }

        public static void ShowLogin(string title, string message, string usernameHint, string passwordHint, string yesButtonText = null, string noButtonText = null,
           Func<string,string,bool> yesAction = null, Action noAction = null)
        {
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            // yesAction takes two strings and returns a bool.
            _dialog = new ApolloLoginDialog(androidCurrentTopActivity.Activity, title, message, usernameHint, passwordHint
                , yesButtonText, noButtonText, yesAction, noAction);

            if (!androidCurrentTopActivity.Activity.IsFinishing )
                _dialog.Show();
        }

        public static void ShowLoginWeb(string url, string checkingUrl, Func<string, Credentials, bool> completeAction, Action cancel)
        {
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            // The completion callback takes a string and a Credentials value and returns a bool.
            _dialog = new ApolloWebLoginDialog(androidCurrentTopActivity.Activity, url, checkingUrl, completeAction, cancel);

            if (!androidCurrentTopActivity.Activity.IsFinishing)
                _dialog.Show();
        }
           
        public static void ShowDetail(string title, string yesButtonText, string noButtonText,
          Action<string> yesAction, Action noAction)
        {
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            _dialog = new ApolloTextDialog(androidCurrentTopActivity.Activity, title, yesButtonText, noButtonText,
                yesAction, noAction);


            if (!androidCurrentTopActivity.Activity.IsFinishing)
                _dialog.Show();
        }

        public static void ShowProgress(string title, int progress, int maxProgress = 0, Action cancelAction = null)
        {
            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();

            // A new dialog is built only when none exists or the last one is no longer showing.
            // Otherwise the visible dialog just takes the new title and value, ignoring
            // cancelAction and maxProgress, so calls with 10, 40 and 90 move one dialog forward.
            if (_progressDialog == null || !_progressDialog.IsShowing)
            {
                _progressDialog = new ApolloProgressDialog(androidCurrentTopActivity.Activity, title, "Cancel".Local(), cancelAction, progress, maxProgress);

                if (!androidCurrentTopActivity.Activity.IsFinishing)
                    _progressDialog.Show();
            }
            else
                _progressDialog.ChangeProgress(title,progress);
        }

        public static void ShowList(string[] items, int checkedItem, string title, string message, string yesButtonText = null, string noButtonText = null,
            Action<int> yesAction = null, Action noAction = null)
        {

            IMvxAndroidCurrentTopActivity androidCurrentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
            // checkedItem marks the preselected entry, and the yes callback takes an int.
            _dialog = new ApolloListDialog(androidCurrentTopActivity.Activity, items,checkedItem,title, message, yesButtonText, noButtonText,
                yesAction, noAction);

            if (!androidCurrentTopActivity.Activity.IsFinishing )
                _dialog.Show();

        }
      

        public static void Close()
        {
            // Only _dialog is closed; _progressDialog is left as it is. Setting the field to null
            // makes a second Close do nothing.
            if (_dialog != null)
            {
                _dialog.Dismiss();
                _dialog.Dispose();
                _dialog = null;
            }
        }
        #endregion Methods
    }
}
