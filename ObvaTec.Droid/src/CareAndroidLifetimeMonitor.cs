/*
 * Tracks which Android activity is current and whether the app is in the foreground, using
 * activity lifecycle callbacks, and raises app-level events from them. OnCreate and OnDestroy keep
 * a count of live activities, so the first creation fires Launching and Launched and the last
 * destruction fires Closing. OnResume and OnPause set and clear ForegroundActivity and the pause
 * timestamp. Those two values decide whether Activated fires and whether Route can deliver a local
 * notification to NotificationArrived subscribers.
 */
using System;
using Android.App;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Platform;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Notifications;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid
{
    public class
        CareAndroidLifetimeMonitor
        : MvxLifetimeMonitor,
          IMvxAndroidActivityLifetimeListener,
          IMvxAndroidCurrentTopActivity,
          ILifetime,
          INotificationRouter
    {
        /// <summary>
        /// A resume counts as a re-activation only if the preceding pause lasted longer than this.
        /// </summary>
        private static readonly TimeSpan PauseTimeForActivated = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Number of activities created and not yet destroyed; it goes up in OnCreate and down in
        /// OnDestroy.
        /// </summary>
        private int _createdActivityCount;

        /// <summary>
        /// MinValue makes the very first non-splash resume fire Activated.
        /// </summary>
        private DateTime _lastActivityPausedAtUtc = DateTime.MinValue;

        public CareAndroidLifetimeMonitor()
        {
          
        }

        /// <summary>
        /// Delivery happens only while a non-splash activity is resumed and at least one handler is
        /// subscribed; false tells the caller the notification was not handled here. Handlers run
        /// synchronously on the calling thread before true is returned.
        /// </summary>
        public bool Route(LocalNotification notification)
        {
            if (ForegroundActivity == null)
                return false;

            var handler = NotificationArrived;
            if (handler == null)
                return false;

            handler(this, new MvxValueEventArgs<LocalNotification>(notification));
            return true;
        }

        #region IMvxAndroidActivityLifetimeListener Members

        public virtual void OnCreate(Activity activity)
        {
            // Only the step from zero to one live activity counts as a launch; later creations
            // only update Activity.
            _createdActivityCount++;
            if (_createdActivityCount == 1)
            {
                FireLifetimeChange(MvxLifetimeEvent.Launching);
                FireEvent(Launched);
            }
            Activity = activity;
        }
       
        private void FireEvent(EventHandler toFire)
        {
            var handler = toFire;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public virtual void OnStart(Activity activity)
        {
            Activity = activity;
        }

        public virtual void OnRestart(Activity activity)
        {
            Activity = activity;
        }

        public virtual void OnResume(Activity activity)
        {
            Activity = activity;
            //splash screen resume is not a legitimate re-entry to foreground, skip it.
            if (activity is MvxSplashScreenActivity)
                return;
            ForegroundActivity = activity;

            // Example: a resume 3 seconds after the last pause gives 3 s, which is not above 5 s,
            // so Activated is not fired; a resume 8 seconds after it does fire Activated.
            if (DateTime.UtcNow - _lastActivityPausedAtUtc > PauseTimeForActivated)
                FireEvent(Activated);
        }

        public virtual void OnPause(Activity activity)
        {
            if (activity is MvxSplashScreenActivity)
                return;

            // With ForegroundActivity cleared, Route returns false until the next non-splash
            // resume.
            _lastActivityPausedAtUtc = DateTime.UtcNow;
            ForegroundActivity = null;

            
        }

       
        public virtual void OnStop(Activity activity)
        {
        }

        public virtual void OnDestroy(Activity activity)
        {
            // Another activity may already have become current, so the reference is cleared only
            // if it still points at the destroyed one.
            if (Activity == activity)
                Activity = null;

            _createdActivityCount--;
            // A count of zero means the last activity is gone.
            if (_createdActivityCount == 0)
                FireLifetimeChange(MvxLifetimeEvent.Closing);
        }

        public virtual void OnViewNewIntent(Activity activity)
        {
            Activity = activity;
        }
        #endregion IMvxAndroidActivityLifetimeListener Members
      
        #region IMvxAndroidCurrentTopActivity
        public Activity Activity { get; private set;}
        #endregion IMvxAndroidCurrentTopActivity
       
       

        public Activity ForegroundActivity { get; private set; }
        public event EventHandler<MvxValueEventArgs<LocalNotification>> NotificationArrived;
        public event EventHandler Launched;
        public event EventHandler Activated;
        public event EventHandler Deactivated;
    }
}
