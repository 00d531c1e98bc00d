/*
 * Routes MvvmCross presentation hints and view requests for the Android app, and keeps its own
 * list of live activities in the order they registered. Activities join the list through
 * RegisterActivity and leave it when their DestroyCalled event fires. ChangePresentation, Close
 * and the reminder cleanup all search that list to find which activity to finish or which view
 * model to use. ChangePresentation tests the hint against each known hint type in turn: some
 * branches return early, while the rest go on to a data sync and the base presenter. The shared
 * App.CallServiceInstance is repointed whenever an activity registers or is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.App;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Services;
using ObvaTec.Droid.UI.Main;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Droid.Utils;
using Message = ObvaTec.Common.Model.Message;


namespace ObvaTec.Droid
{
    public class CarePresenter : MvxAndroidViewPresenter, ICarePresenter
    {
        /// <summary>
        /// Ordered by registration, oldest first; entries are removed only by
        /// ActivityOnDestroyCalled.
        /// </summary>
        private readonly List<IMvxEventSourceActivity> _activities = new List<IMvxEventSourceActivity>();
        /// <summary>
        /// Yields the earliest-registered activity still in the list, or null when the list is
        /// empty.
        /// </summary>
        public IMvxEventSourceActivity TopActivity => _activities.FirstOrDefault();

        public int ViewsCount => _activities.Count;

        public override void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is ShowMainPageHint)
            {
                // Nothing is done for this hint, not even the sync or base handling below.
                return;
            }

            if (hint is ResetAppToStartHint)
            {
                // Starts the splash screen first, then finishes every other tracked activity and
                // restarts the app start sequence; entries that are not Activity instances are
                // skipped.
                Show(new Intent(Activity, typeof(SplashScreen)));
                foreach (var activity in _activities)
                {
                    var a = activity as Activity;
                    if (a != null && a.GetType() != typeof(SplashScreen))
                    {
                        a.Finish();
                    }
                }
               Mvx.Resolve<IMvxAppStart>().Start();
               return;
            }

            if (hint is CloseToAppHint)
            {
                // Finishes all tracked activities except the splash screen; there is no return, so
                // control goes on to the checks below, including the sync.
                foreach (var activity in _activities)
                {
                    var a = activity as Activity;
                    if (a != null && a.GetType() != typeof(SplashScreen))
                    {
                        a.Finish();
                    }
                }
            }

            if (hint is UpdateEventFromWeb)
            {
                // Only the first tracked ReminderActivity is used; if there is none, the hint is
                // ignored.
                var currentActivity = _activities.Where(x => x.GetType() == typeof(ReminderActivity))
                    .FirstOrDefault();
                if (currentActivity != null)
                {
                    var vm = ((ReminderActivity)currentActivity).ReminderViewModel;
                    // Done picks the Yes or No command, and either way the main view is shown
                    // afterwards.
                    if (((UpdateEventFromWeb)hint).Done)
                    {
                        vm.YesTriggeredFromWebViewCommand.Execute(false);
                        Show(new MvxViewModelRequest<MainViewModel>(null, null, MvxRequestedBy.UserAction));
                    }
                    else
                    {
                        vm.NoTriggeredFromWebViewCommand.Execute(false);
                        Show(new MvxViewModelRequest<MainViewModel>(null, null, MvxRequestedBy.UserAction));
                    }
                }

                return;
            }


            if (hint is ShowMessageHint)
            {
                BaseViewModel vm;
                // The latest-registered activity supplies the view model: a MeasureWizard exposes
                // it through its own ViewModel, and any other entry is cast to MvxActivity; the
                // list must not be empty here.
                var activity = _activities.Last();
                if (activity is MeasureWizard)
                {
                    vm = (BaseViewModel)((MeasureWizard)activity).ViewModel;
                }
                else
                {
                    vm = (BaseViewModel)((MvxActivity)activity).ViewModel;
                }
                if (vm.Messages == null)
                    return;
                var appContext = Mvx.GetSingleton<IMvxAndroidGlobals>().ApplicationContext;
                // One sound plays for the whole batch if any message has Acknowledged equal to 0.
                if (vm.Messages.ToList().Any(x => x.Acknowledged == 0))
                {
                    DroidUtils.PlaySound(EnumTypeOfSound.Message);
                }
                foreach (var msg in vm.Messages)
                {
                    var str = msg.MessageText;
                    // After the loop CurMessage holds the last message; the Read callback sets it
                    // back to its own message before showing it.
                    vm.CurMessage = msg;
                    // Texts over 60 characters are cut, so a 75-character text becomes its first
                    // 60 characters plus "..." (63 in all); a null text compares false and passes
                    // through unchanged.
                    if (msg.MessageText?.Length > 60)
                    {
                        str = msg.MessageText.Substring(0, 60) + "...";
                    }
                    AlertView.ShowYesNo(msg.Sender, str, "Read".Local(), "Cancel".Local(), () => { vm.CurMessage = msg; vm.ShowCurrentMessage(); },
                        () => { });
                }
                // Cleared so the next ShowMessageHint does not show the same messages again.
                vm.Messages = null;
            }

            if (hint is ShowCallHint)
            {
                Mvx.GetSingleton<IApplicationService>().PlayPhoneCall();
                var callHint = (ShowCallHint)hint;
                // With a YesCallBack the user can answer or hang up; without one, only a hang-up
                // confirm is offered, and the sounds stop after NoCallBack runs.
                if (callHint.YesCallBack != null)
                {
                    AlertView.ShowYesNo(callHint.Title, callHint.Message, "Answer".Local(), "Hangup".Local(),
                        callHint.YesCallBack, callHint.NoCallBack);
                    Mvx.GetSingleton<IApplicationService>().StopSounds();
                }
                else
                {
                    AlertView.ShowConfirm(callHint.Title, callHint.Message, "Hangup".Local(), () =>
                    {
                        callHint.NoCallBack();
                        Mvx.GetSingleton<IApplicationService>().StopSounds();
                    });
                }
            }

            if (hint is ShowCloseCallHint)
            {
                Mvx.GetSingleton<IApplicationService>().StopSounds();
                AlertView.Close();
            }
            // Reached by every hint that has not returned above, so each such hint may trigger a
            // sync.
            var sync = Mvx.Resolve<ISyncDataService>();
            if (sync.CanSyncData())
            {
                sync.SyncData();
            }
            if (hint is ShowWebUrlHint)
            {
                // The URL and title travel to WebViewModel in the request bundle under the keys
                // URL and Title.
                var parameters = new MvxBundle();
                var hintData = (ShowWebUrlHint) hint;
                parameters.Data.Add("URL", hintData.Url);
                parameters.Data.Add("Title", hintData.Title);
                Show(new MvxViewModelRequest(typeof(WebViewModel), parameters, null, null));
            }
            base.ChangePresentation(hint);
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);
            // For these three view models, ClearTop and NewTask make Android drop the activities
            // above an existing instance rather than stack a new one on top.
            if (request.ViewModelType == typeof(ModuleMenuViewModel) || request.ViewModelType == typeof(PickLanguageViewModel) || request.ViewModelType == typeof(MainViewModel))
            {
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.NewTask);
            }
            return intent;
        }


        public void RegisterActivity(IMvxEventSourceActivity activity)
        {
            // Only one reminder view is kept: earlier reminders are finished before the new one is
            // added.
            if (activity is ReminderActivity)
            {
                FinishExistingReminderViews();
            }
            _activities.Add(activity);
            // The newest registered activity becomes the shared CallServiceInstance.
            global::ObvaTec.Common.App.CallServiceInstance = activity;
            activity.DestroyCalled += ActivityOnDestroyCalled;
            
        }

        public void FinishExistingReminderViews()
        {
            foreach (var view in _activities)
            {
                var reminderView = view as ReminderActivity;
                if (reminderView != null)
                {
                    reminderView.Finish();
                }
            }
        }

        private void ActivityOnDestroyCalled(object sender, EventArgs eventArgs)
        {
            var activity = (IMvxEventSourceActivity)sender;
            _activities.Remove(activity);
           // Unsubscribing after removal keeps the presenter from holding on to the destroyed
           // activity.
           activity.DestroyCalled -= ActivityOnDestroyCalled;
        }

        public override void Close(IMvxViewModel toClose)
        {
            // Matches by reference on the view model; only the first match is handled, and the
            // loop ends there even if that view is not an Activity.
            foreach (var activity in _activities)
            {
                var view = activity as IMvxView;
                if (view != null && view.ViewModel == toClose)
                {
                    var act = view as Activity;
                    if (act != null)
                    {
                        act.Finish();
                        // Repoints CallServiceInstance at the last tracked activity other than the
                        // one being closed, or at null if none remains.
                        global::ObvaTec.Common.App.CallServiceInstance = _activities.LastOrDefault(x => x != activity);
                    }

                    return;
                }
            }
        }
    }
}
