/*
 * Form for blood pressure, temperature, respiration, pulse, an awareness choice and a comment,
 * sent through TOBSViewModel. The submit button switches between two modes. SubmitSchema sends; a
 * confirm rewires the button to InitSchema, which clears the form and rewires it back. A global
 * layout listener treats a large gap between the root height and the layout height as the soft
 * keyboard: it scrolls the focused field into view and hides the button meanwhile. The view model
 * can also request a timer dialog through OpenTimerInteraction.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Droid.UI;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using Android.Graphics;
using ObvaTec.Droid.UI.Utils;
using Java.Lang;
using Android.Text;
using ObvaTec.Droid.Utils;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid
{
	[Activity (Label = "Fensabex Care", Theme="@android:style/Theme.Black.NoTitleBar",NoHistory=false, WindowSoftInputMode=SoftInput.AdjustResize, ConfigurationChanges= ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	[MvxViewFor (typeof(TOBSViewModel))]
    public class EDTobsView : BaseActivity
    {
        IDisposable _errorInteractionSubscription;
        IDisposable _manualInputInteractionSubscription;
        IDisposable _confirmInteractionSubscription;
        protected TOBSViewModel TOBSViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<TOBSViewModel>(typeof(TOBSViewModel)); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            ThemeHelper.ChooseTheme(this);
            base.OnCreate(bundle);
            this.RegisterWithPresenter();
            this.SetContentView(Resource.Layout.TobsView);

            // Subscribed once in OnCreate, unlike the error and confirm subscriptions, which are
            // renewed in OnResume.
            _manualInputInteractionSubscription = TOBSViewModel.OpenTimerInteraction.WeakSubscribe(DoOpenTimer);
            edt_bloodpressure_high = (EditText)FindViewById(Resource.Id.tobsview_txt_bloodpressure_high);
            edt_temperature = (EditText)FindViewById(Resource.Id.tobsview_txt_temperature);
            edt_respiration = (EditText)FindViewById(Resource.Id.tobsview_txt_respiration);
            edt_pulse = (EditText)FindViewById(Resource.Id.tobsview_txt_pulse);
            edt_comment = FindViewById<EditText>(Resource.Id.tobsview_txt_comment);

            edt_pulse.Text = "";
            edt_temperature.Text = "";
            edt_respiration.Text = "";
            edt_bloodpressure_high.Text = "";
            edt_comment.Text = string.Empty;

            btn_submit = (Button)this.FindViewById(Resource.Id.btn_Submit);
            btn_submit.Click += SubmitSchema;
            // Commas typed into the temperature field are turned into periods.
            edt_temperature.TextChanged += TemperatureTextChanged;

            // Each field records itself as focused and scrolls into view; the layout listener
            // below relies on that record.
            edt_comment.FocusChange += EditTextFocusChange;
            edt_bloodpressure_high.FocusChange += EditTextFocusChange;
            edt_temperature.FocusChange += EditTextFocusChange;
            edt_respiration.FocusChange += EditTextFocusChange;
            edt_pulse.FocusChange += EditTextFocusChange;
            edt_comment.FocusChange += EditTextFocusChange;
        
            ImageButton btn = (ImageButton)FindViewById(Resource.Id.btn_awareness);
            _txtAwareness = (EditText)FindViewById(Resource.Id.txt_awareness);
            _scrollView = FindViewById<ScrollView>(Resource.Id.pps_data_upper_ScrollView);
            btn.Click += delegate
            {
                Action<int> OnSelected = whichSelected =>
                {
                    // Only an index inside AwarenessValues updates the model and the awareness
                    // field; any other index leaves both unchanged.
                    if (whichSelected >= 0 && whichSelected < TOBSViewModel.AwarenessValues.Count)
                    {
                        TOBSViewModel.SelectedAwareness = whichSelected;
                        _txtAwareness.Text = TOBSViewModel.AwarenessLabels[whichSelected];
                    }
                };
                // The list opens on the current selection.
                AlertView.ShowList(TOBSViewModel.AwarenessLabels.ToArray(), TOBSViewModel.SelectedAwareness, "Awareness".Local(), "", "Ok".Local(), "Cancel".Local(), OnSelected,null);
            };

            FrameLayout mainLayout = FindViewById<FrameLayout>(Resource.Id.mainlayout);
            mainLayout.ViewTreeObserver.GlobalLayout += delegate
            {
                // E.g. a root of 1920 and a layout of 1100 give 820, above the 100 threshold. The
                // view then scrolls to the focused field's bottom plus the button height plus 820
                // plus 200, and submit is hidden. A gap of 100 or less shows the button again.
                int heightDiff = mainLayout.RootView.Height - mainLayout.Height;

                if (heightDiff > 100)
                { 
                    // With the keyboard up but no field focused yet, nothing scrolls and the
                    // button keeps its current visibility.
                    if (_editTextFocused != null)
                    {
                        _scrollView.ScrollTo(_editTextFocused.Left, _editTextFocused.Bottom + btn_submit.Height + heightDiff + 200);
                        btn_submit.Visibility = ViewStates.Gone;
                    }

                }
                else
                {
                    btn_submit.Visibility = ViewStates.Visible;
                }
            };
        }

        private EditText edt_bloodpressure_high;
        private EditText edt_temperature;
        private EditText edt_respiration;
        private EditText edt_pulse;
        private EditText edt_comment;

        private EditText _txtAwareness;
        ScrollView _scrollView;
        EditText _editTextFocused;

        private void EditTextFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Remembered for the layout listener, which scrolls further once the keyboard
                // changes the layout.
                _editTextFocused = (EditText)sender;
                _scrollView.ScrollTo(_editTextFocused.Left, _editTextFocused.Bottom + btn_submit.Height + 100);
            }
        }

        void TemperatureTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // E.g. "37,5" becomes "37.5". Setting Text re-enters this handler, but the new text
            // has no comma, so it stops there. The cursor is then put back at the end.
            string str = new string(e.Text.ToArray());
            if (str.Contains(","))
            {
                EditText txt = (EditText)sender;
                txt.Text = str.Replace(",", ".");
                txt.SetSelection(txt.Text.Length);
            }
        }

        Android.Widget.Button btn_submit;
        private void SubmitSchema(object sender, EventArgs e)
        {
            btn_submit.Text = "Waiting".Local();
            btn_submit.SetBackgroundColor(Android.Graphics.Color.LightGray);
            
            // The validation message is read right after Execute returns; if it is set, the button
            // returns to its send look and the message is shown.
            TOBSViewModel.SubmitCommand.Execute(null);

            if (!string.IsNullOrEmpty(TOBSViewModel.ValidationMessage))
            {
                BackSend();
                AlertView.ShowConfirm("", TOBSViewModel.ValidationMessage, "Ok".Local(), null);
            }
        }

        /// <summary>
        /// Clears every text field, lets CommandNew reset the model, shows the label for the
        /// SelectedAwareness it leaves, then rewires the button to submit.
        /// </summary>
        private void InitSchema(object sender, EventArgs e)
        {
            edt_pulse.Text = "";
            edt_temperature.Text = "";
            edt_respiration.Text = "";
            edt_bloodpressure_high.Text = "";
            edt_comment.Text = string.Empty;

            BackSend();
            TOBSViewModel.CommandNew.Execute(null);
            // SelectedAwareness must be a valid index into AwarenessLabels here.
            _txtAwareness.Text = TOBSViewModel.AwarenessLabels[TOBSViewModel.SelectedAwareness];
            btn_submit.Click -= InitSchema;
            btn_submit.Click += SubmitSchema;
        }

        private void BackSend()
        {
            btn_submit.Text = "sendStr".Local();
            btn_submit.SetBackgroundColor(this.Resources.GetColor(Resource.Color.c3));
        }

        public override void HandleError(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            BackSend();
            base.HandleError(sender, e);
        }

        void DoOpenTimer(object sender, EventArgs eventArgs)
        {
            // A new timer dialog is built for each request.
            var dialog = new EDTimerDialog(this);
            dialog.Show();
        }

        /// <summary>
        /// Existing tokens are disposed before resubscribing, so each resume leaves one handler per
        /// interaction.
        /// </summary>
        protected override void OnResume()
        {
            if (_errorInteractionSubscription != null)
                _errorInteractionSubscription.Dispose();
            if (_confirmInteractionSubscription != null)
                _confirmInteractionSubscription.Dispose();
            _errorInteractionSubscription = TOBSViewModel.ErrorInteraction.WeakSubscribe(HandleError);
            _confirmInteractionSubscription = TOBSViewModel.ConfirmInteraction.WeakSubscribe(HandleResponse);
            base.OnResume();
        }

        /// <summary>
        /// On confirm, the button becomes New and is rewired to InitSchema before the base class
        /// shows the message.
        /// </summary>
        void HandleResponse(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            btn_submit.SetBackgroundColor(this.Resources.GetColor(Resource.Color.c3));
            btn_submit.Text = "New".Local();
            btn_submit.Click -= SubmitSchema;
            btn_submit.Click += InitSchema;
            HandleMessage(sender, e);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
