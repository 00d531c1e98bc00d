/*
 * Stopwatch screen. The Start button toggles a one-second repeating timer, each tick adds a second
 * and shows it as minutes and seconds, Reset stops the timer and zeroes the display, and Close
 * finishes the activity. OnDestroy stops, unhooks and disposes the timer.
 */
using Cirrious.MvvmCross.Droid.Views;
using Android.App;
using Android.Views;
using ObvaTec.Common.ViewModels;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Droid.UI;
using Android.OS;
using Java.Lang;
using System.Timers;
using ObvaTec.Common.Services;
using Android.Content.PM;

namespace ObvaTec.Droid
{
    [Activity(Label = "TimerActivity")]
    [MvxViewFor(typeof(TimerViewModel))]
    public class TimerActivity : BaseActivity
    {
        Android.Widget.Button btnStart;
        Android.Widget.Button btnReset;
        Android.Widget.Button btnClose;
        Android.Widget.TextView lblMinuteValue;
        Android.Widget.TextView lblSecondValue;

        Timer timer;
        /// <summary>
        /// Static, so it is shared by all instances of this activity; each OnCreate sets it back to
        /// 0.
        /// </summary>
        static int second;
        /// <summary>
        /// True while the timer runs, which is when the Start button reads Stop.
        /// </summary>
        bool isStarted;

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            // A window feature must be requested before content is set, so this precedes
            // SetContentView.
            base.RequestWindowFeature(WindowFeatures.NoTitle);
            this.SetContentView(Resource.Layout.TimerView);

            second = 0;

            btnStart = this.FindViewById<Android.Widget.Button>(Resource.Id.btn_AppStart);
            btnReset = this.FindViewById<Android.Widget.Button>(Resource.Id.btn_AppReset);
            btnClose = this.FindViewById<Android.Widget.Button>(Resource.Id.btn_AppExit);
            lblMinuteValue = this.FindViewById<Android.Widget.TextView>(Resource.Id.txt_MinuteValue);
            lblSecondValue = this.FindViewById<Android.Widget.TextView>(Resource.Id.txt_SecondValue);

            // The interval is 1000 ms, and AutoReset makes it fire repeatedly until stopped.
            timer = new Timer(1000);
            timer.Elapsed += new ElapsedEventHandler(timerAction);
            timer.AutoReset = true;
            isStarted = false;

            btnStart.Click += (sender, e) => {
                if (!isStarted)
                {
                    btnStart.Text = "Stop".Local();
                    btnStart.SetBackgroundColor(Android.Graphics.Color.Red);
                    timer.Start();
                    isStarted = true;
                }
                else
                {
                    timer.Stop();
                    btnStart.Text = "Start".Local();
                    btnStart.SetBackgroundColor(Android.Graphics.Color.Green);
                    isStarted = false;
                }
            };

            // Reset also stops a running timer, so the next Start counts from zero.
            btnReset.Click += (sender, e) => {
                second = 0;
                if (timer != null)
                {
                    timer.Stop();
                }
                btnStart.Text = "Start".Local();
                btnStart.SetBackgroundColor(Android.Graphics.Color.Green);
                lblMinuteValue.Text = "00";
                lblSecondValue.Text = "00";
                isStarted = false;
            };

            btnClose.Click += (sender, e) => {
                this.Finish();
            };
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread pool thread, so the count is updated
        /// there and the label changes are posted to the UI thread.
        /// </summary>
        void timerAction(object sender, ElapsedEventArgs e)
        {
            second++;
            RunOnUiThread(() =>
            {
            // For example, a count of 125 shows "02" and "05"; past 99 minutes the minute field
            // grows to three digits.
            lblMinuteValue.Text = string.Format("{0:00}", second / 60);
            lblSecondValue.Text = string.Format("{0:00}", second % 60);
            });
        }

        protected override void OnDestroy()
        {
            // Stopping and unhooking before Dispose ends the ticks aimed at this activity's
            // labels, and the null lets the Reset check skip it.
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= timerAction;
                timer.Dispose();
                timer = null;
            }
            base.OnDestroy();
        }
    }
}
