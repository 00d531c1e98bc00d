/*
 * Modal stopwatch dialog that counts seconds up to one minute. The start button toggles a
 * one-second System.Timers.Timer, and each tick, raised off the UI thread, increments the shared
 * second counter and posts the minute and second labels back to the activity's UI thread. Reaching
 * 60 seconds resets the dialog and plays the message sound. Reset also runs from the reset button
 * and whenever the dialog stops, so a reopened dialog starts at 00:00.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.Controls
{
	public class EDTimerDialog : Dialog
	{
        Button btnStart, btnReset;
        ImageButton btnClose;
		TextView lblMinute, lblSecond, lblMinuteValue, lblSecondValue, lblStopwatch;
        System.Timers.Timer timer;
        private readonly Context _context;
        /// <summary>
        /// Seconds elapsed since the last reset; incremented on the timer thread and read when the
        /// labels are formatted.
        /// </summary>
        private int second;
        /// <summary>
        /// Tracks whether the timer is running, so one button can toggle between Start and Stop.
        /// </summary>
        bool isStarted;
        Activity parentActivity;

        public EDTimerDialog(Context context) : base(context)
        {
            _context = context;
            Context.SetTheme(Resource.Style.NoBorderDialogTheme);

            RequestWindowFeature((int)WindowFeatures.NoTitle);

            // Throws InvalidCastException unless the context is an Activity; Reset and timerAction
            // rely on that to reach RunOnUiThread.
            parentActivity = (Activity)context;

            SetContentView(Resource.Layout.Timer);

            second = 0;

            btnStart = FindViewById<Button>(Resource.Id.btnStart);
            btnReset = FindViewById<Button>(Resource.Id.btnReset);
            btnClose = FindViewById<ImageButton>(Resource.Id.closeButton);
            lblStopwatch = FindViewById<TextView>(Resource.Id.lblStopwatch);
            lblMinute = FindViewById<TextView>(Resource.Id.lblMinute);
            lblSecond = FindViewById<TextView>(Resource.Id.lblSecond);
            lblMinuteValue = FindViewById<TextView>(Resource.Id.lblMinuteValue);
            lblSecondValue = FindViewById<TextView>(Resource.Id.lblSecondValue);

            lblStopwatch.Text = LanguageExtensions.Local("Stopwatch");
            btnStart.Text = LanguageExtensions.Local("Start");
            btnReset.Text = LanguageExtensions.Local("Reset");
            lblMinute.Text = LanguageExtensions.Local("Minutes");
            lblSecond.Text = LanguageExtensions.Local("Seconds");

            // Fires every 1000 ms and keeps repeating until stopped; Elapsed is raised on a
            // thread-pool thread, not the UI thread.
            timer = new System.Timers.Timer(1000);
            timer.Elapsed += timerAction;
            timer.AutoReset = true;

            isStarted = false;

            btnStart.Click += (sender, e) => {
                if (!isStarted)
                {
                    btnStart.Text = LanguageExtensions.Local("Stop");

                    timer.Start();

                    isStarted = true;
                }
                else
                {
                    timer.Stop();
                    btnStart.Text = LanguageExtensions.Local("Start");
                    isStarted = false;
                }
            };

            btnReset.Click += (sender, e) => {
                Reset();
            };

            btnClose.Click += (sender, e) => {
                Dismiss();
            };
        }

        /// <summary>
        /// Stops the timer and zeroes the display when the dialog goes away.
        /// </summary>
        protected override void OnStop()
        {
            Reset();
            base.OnStop();
        }

        /// <summary>
        /// Zeroes the counter and stops the timer at once, but queues the label and button updates
        /// to the UI thread because Reset is also called from the timer thread.
        /// </summary>
        private void Reset()
        {
            second = 0;
            if (timer != null)
            {
                timer.Stop();
            }

            (_context as Activity).RunOnUiThread(() =>
            {
                btnStart.Text = LanguageExtensions.Local("Start");
                lblMinuteValue.Text = "00";
                lblSecondValue.Text = "00";
                isStarted = false;
            });

        }
		
		/// <summary>
		/// Runs on a timer thread. Example: at second 59 the labels read 00 and 59, and at 75 they
		/// would read 01 and 15, though the count is reset at 60.
		/// </summary>
		private void timerAction(object sender, System.Timers.ElapsedEventArgs e)
		{
            second++;

			if (parentActivity != null)
			{
				parentActivity.RunOnUiThread(() => 
				{
                    lblMinuteValue.Text = string.Format("{0:00}", (second / 60));
                    lblSecondValue.Text = string.Format("{0:00}", (second % 60));
                });
			}
            // At second 60 the post above shows 01 and 00, then Reset's queued update runs after
            // it, so the display ends at 00 and 00 before the message sound plays.
            if (second == 60)
            {				
                Reset();
				DroidUtils.PlaySound(EnumTypeOfSound.Message);
            }
        }
    }
}
