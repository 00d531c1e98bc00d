/*
 * An Android activity for a view model that runs a timed test. The Start button starts a countdown
 * and shows it as minutes and seconds. While the countdown runs, the Add button is enabled and
 * Submit is disabled. Submit runs the view model's submit command and then reacts to the view
 * model's confirm and error interactions. A confirmation swaps the Submit handler to InitData,
 * which clears the form, swaps the handler back and runs the view model's new command.
 */
using System;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Droid.Views;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using Android.App;
using ObvaTec.Droid.UI;
using ObvaTec.Droid.UI.Utils;
using Cirrious.MvvmCross.ViewModels;
using Android.OS;
using Java.Lang;
using System.Timers;
using ObvaTec.Droid.Utils;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
    [Activity (Label = "Fensabex Care", Theme="@android:style/Theme.Black.NoTitleBar",NoHistory=false, WindowSoftInputMode=SoftInput.StateHidden, ConfigurationChanges= ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MvxViewFor(typeof(EDChairTestViewModel))]
    public class EDChairTestView : BaseActivity
    {
        IDisposable _errorInteractionSubscription;
        IDisposable _confirmInteractionSubscription;

        /// <summary>
        /// Returns the bound ViewModel as EDChairTestViewModel, so every command and interaction
        /// below goes through this property.
        /// </summary>
        public EDChairTestViewModel VM
        {
            get { return ViewModel.GetCastViewModelSafely<EDChairTestViewModel>(typeof(EDChairTestViewModel)); }
        }

        Button btnStart;
        Button btnAdd;
        Button btnSubmit;
        TextView lblMinuteValue;
        TextView lblSecondValue;
        TextView lblCounterValue;
        EditText _editTextComment;
        ScrollView _scrollView;

        Timer timer;
        /// <summary>
        /// Holds the seconds left in the countdown. It is written by the Start handler and
        /// decremented by timerAction, and it is reset to 0 on each OnCreate.
        /// </summary>
        static int second;
        bool isStarted;

        protected override void OnCreate(Bundle bundle)
        {
            ThemeHelper.ChooseTheme(this);
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.EDChairTestView);
            this.RegisterWithPresenter();
            second = 0;

            btnStart = this.FindViewById<Button>(Resource.Id.btn_AppStart);
            btnAdd = this.FindViewById<Button>(Resource.Id.btn_plus_start);
            btnSubmit = this.FindViewById<Button>(Resource.Id.btn_Submit);
            lblMinuteValue = this.FindViewById<TextView>(Resource.Id.txt_MinuteValue);
            lblSecondValue = this.FindViewById<TextView>(Resource.Id.txt_SecondValue);
            lblCounterValue = this.FindViewById<TextView>(Resource.Id.lbl_Counter);
            _editTextComment = FindViewById<EditText>(Resource.Id.tobsview_txt_comment);
            _scrollView = FindViewById<ScrollView>(Resource.Id.pps_data_upper_ScrollView);
     
            // The timer ticks once per second and repeats until stopped, either by the Reset
            // branch, by timerAction reaching zero, or by OnDestroy.
            timer = new Timer(1000);
            timer.Elapsed += new ElapsedEventHandler(timerAction);
            timer.AutoReset = true;
            isStarted = false;
            // The later EnableSubmitButton(false) call overrides this one, so OnCreate ends with
            // Submit disabled and the Add button disabled with a green background.
            EnableSubmitButton(true);
            btnAdd.Enabled = false;
            btnStart.Click += (sender, e) => {
                if (!isStarted)
                {
                    // With 31 the first tick shows 00:30, and the display reaches 00:00 after 31
                    // ticks. The 32nd tick finds zero, stops the timer and restores the Start
                    // state.
                    second = 31;
                    btnStart.Text ="Reset".Local();
                    btnStart.SetBackgroundColor(Android.Graphics.Color.Red);
                    timer.Start();
                    isStarted = true;
                    btnAdd.Enabled = true;
                    EnableSubmitButton(false);
                }
                else
                {
                    timer.Stop();
                    btnStart.Text = "Start".Local();
                    btnStart.SetBackgroundColor(Android.Graphics.Color.Green);
                    isStarted = false;
                    EnableSubmitButton(true);
                    btnAdd.Enabled = false;
                }
            };

            _editTextComment.FocusChange += ((s, e) =>
            {
                if (e.HasFocus)
                {
                    // Scrolls far enough to show both the comment field and the Submit button
                    // below it, plus 200 pixels of margin.
                    _scrollView.ScrollTo(_editTextComment.Left, _editTextComment.Bottom + btnSubmit.Height + 200);
                }
            });

            FrameLayout mainLayout = FindViewById<FrameLayout>(Resource.Id.mainlayout);
            mainLayout.ViewTreeObserver.GlobalLayout += (s, e) =>
            {
                // A gap of more than 100 pixels between the root view and the main layout is added
                // to the scroll offset. This keeps the comment field and Submit visible while that
                // space is taken.
                int heightDiff = mainLayout.RootView.Height - mainLayout.Height;
                if (heightDiff > 100)
                {
                    if (_editTextComment != null)
                    {
                        _scrollView.ScrollTo(_editTextComment.Left, _editTextComment.Bottom + btnSubmit.Height + heightDiff + 200);
                    }
                }
            };

            btnStart.SetBackgroundColor(Android.Graphics.Color.Green);
            EnableSubmitButton(false);
            btnSubmit.Click += SubmitData;
        }

        void SubmitData(object sender, EventArgs e)
        {
            // The label is set before the command runs, and it stays until BackSend,
            // HandleResponse or HandleError changes it.
            btnSubmit.Text = "Waiting".Local();
            btnSubmit.SetBackgroundColor(Android.Graphics.Color.LightGray);

            VM.SubmitCommand.Execute(null);

            // A non-empty ValidationMessage right after Execute means the submission was rejected.
            // The button is restored and the message is shown in a dialog.
            if (!string.IsNullOrEmpty(VM.ValidationMessage))
            {
                BackSend();
                AlertView.ShowConfirm(string.Empty, VM.ValidationMessage, "Ok".Local(), null);
            }

        }

        void InitData(object sender, EventArgs e)
        {
            lblCounterValue.Text = "0";
            _editTextComment.Text = string.Empty;
            EnableSubmitButton(false);
            BackSend();
            // Swaps the Submit click handler back so the next press submits again instead of
            // resetting.
            btnSubmit.Click -= InitData;
            btnSubmit.Click += SubmitData;
            btnSubmit.SetBackgroundColor(Android.Graphics.Color.LightGray);
            VM.CommandNew.Execute(null);
        }

        void HandleResponse(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            // After a confirmation, Start is locked and Submit becomes a New button wired to
            // InitData until the user presses it.
            btnSubmit.SetBackgroundColor(this.Resources.GetColor(Resource.Color.c3));
            btnStart.Enabled = false;
            btnSubmit.Text = "New".Local();
            btnSubmit.Click -= SubmitData;
            btnSubmit.Click += InitData;
            HandleMessage(sender, e);
        }

        protected override void OnResume()
        {
            // Old subscriptions are disposed before subscribing again, so repeated resumes do not
            // leave handlers registered twice.
            if (_errorInteractionSubscription != null) _errorInteractionSubscription.Dispose();
            if (_confirmInteractionSubscription != null) _confirmInteractionSubscription.Dispose();
            _errorInteractionSubscription = VM.ErrorInteraction.WeakSubscribe(HandleError);
            _confirmInteractionSubscription = VM.ConfirmInteraction.WeakSubscribe(HandleResponse);
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            // Stopping and disposing the timer ends ticks that would otherwise touch views of the
            // destroyed activity.
            timer.Stop();
            timer.Dispose();
            base.OnDestroy();
        }

        private void BackSend()
        {
            // Restores the Submit label and colour and re-enables Start. It is used after
            // rejection, error and reset.
            btnSubmit.Text = "sendStr".Local();
            btnStart.Enabled = true;
            btnSubmit.SetBackgroundColor(this.Resources.GetColor(Resource.Color.c3));
        }

        public override void HandleError(object sender, MvxValueEventArgs<Common.Interaction.Error.ErrorMessage> e)
        {
            BackSend();
            base.HandleError(sender, e);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so every view change here is
        /// posted with RunOnUiThread.
        /// </summary>
        void timerAction(object sender, ElapsedEventArgs e)
        {
            if (second > 0)
            {
                second--;
                RunOnUiThread(() =>
                {
                    // For example, 75 seconds shows as "01" minutes and "15" seconds.
                    lblMinuteValue.Text = string.Format("{0:00}", second / 60);
                    lblSecondValue.Text = string.Format("{0:00}", second % 60);
                });
            }
            else
            {
                timer.Stop();
                RunOnUiThread(() =>
                {
                    btnStart.Text = "Start".Local();
                    btnStart.SetBackgroundColor(Android.Graphics.Color.Green);
                    isStarted = false;
                    EnableSubmitButton(true);
                    btnAdd.Enabled = false;
                });
            }
        }

        /// <summary>
        /// Submit and Add always get opposite backgrounds: Submit coloured when enabled, Add green
        /// when Submit is disabled. Invalidate forces both buttons to redraw.
        /// </summary>
        void EnableSubmitButton(bool enable)
        {
            btnSubmit.Enabled = enable;
            if (enable)
            {
                btnSubmit.SetBackgroundColor(this.Resources.GetColor(Resource.Color.c3));
                btnAdd.SetBackgroundColor(Android.Graphics.Color.LightGray);
            }
            else
            {
                btnSubmit.SetBackgroundColor(Android.Graphics.Color.LightGray);
                btnAdd.SetBackgroundColor(Android.Graphics.Color.Green);
            }
            btnAdd.Invalidate();
            btnSubmit.Invalidate();
        }

    }
}
