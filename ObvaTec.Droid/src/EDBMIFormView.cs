/*
 * Form for entering height, weight and a comment and sending them through the view model. Weight
 * comes from a WeightDialog rather than the keyboard; the dialog's raw text is kept in
 * _weightValue and parsed again by Weight. The save button has two modes, switched by swapping its
 * Click handler. SubmitForm sends; a confirm from the view model switches the button to InitForm,
 * which resets the form and switches it back. The error and confirm subscriptions are renewed on
 * each resume.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObvaTec.Common.ViewModels;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Droid.Utils;
using System;
using System.Globalization;
using Android.Graphics;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof(EDBMIFormViewModel))]
    [Activity(Label = "Fensabex Care", NoHistory = false, WindowSoftInputMode = SoftInput.StateAlwaysHidden, Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EDBMIFormView : ObvaTec.Droid.UI.BaseActivity
    {
        #region Properties

        public EDBMIFormViewModel VM
        {
            get
            {
                return ViewModel.GetCastViewModelSafely<EDBMIFormViewModel>(typeof(EDBMIFormViewModel));
            }
        }

        #endregion Properties

        #region private variables
        private Button _btnSave;
        private TextView lblHeight;
        private TextView lblWeight;
        private EditText editTextComment;
        private EditText txtWeight;
        private EditText txtHeight;
        #endregion

        #region Weight dialog
        public const float MinWeightValue = 0.1f;
        public const float MaxWeightValue = 400;
        private string _weightValue = string.Empty;
        #endregion

        private IDisposable _errorInteractionSubscription;
        private IDisposable _confirmInteractinSubscription;


        protected override void OnCreate(Bundle bundle)
        {
            // The theme is picked before base.OnCreate and before the layout is set.
            ThemeHelper.ChooseTheme(this);


            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.EDBMIFormView);

            lblHeight = FindViewById<TextView>(Resource.Id.lbl_height);
            lblWeight = FindViewById<TextView>(Resource.Id.lbl_weight);
            editTextComment = FindViewById<EditText>(Resource.Id.editTextComment);
            txtWeight = FindViewById<EditText>(Resource.Id.txtWeight);

            // Focusing the weight field opens the dialog and hides the soft keyboard, so nothing
            // is typed into the field directly.
            txtWeight.FocusChange += (s, e) =>
                {
                    if (e.HasFocus)
                    {
                        ShowKeyboardDialog();
                        UIUtils.HideKeyBoard(this, txtWeight.WindowToken);
                    }
                };
            
            // Click covers taps on the field while it already has focus, when no focus change
            // fires.
            txtWeight.Click += (s, e) => ShowKeyboardDialog();

            txtHeight = FindViewById<EditText>(Resource.Id.txtHeight);

            txtHeight.FocusChange += (s, e) =>
                {
                    if (e.HasFocus)
                        ObvaTec.Droid.Utils.UIUtils.ShowKeyBoard(this, txtHeight);
                };

            lblHeight.Text = "Height".Local();
            lblWeight.Text = "Weight".Local();

            _btnSave = FindViewById<Button>(Resource.Id.btnSave);
            _btnSave.Click += SubmitForm;
        }

        private void ShowKeyboardDialog()
        {
            var dialog = new WeightDialog(this, "ManualWeightTextTitle".Local(), string.Empty, "Ok".Local(), "Cancel".Local(), p =>
            {
                float converted;
                // Unparseable text becomes 0; a comma is read as a decimal point, so "72,5" gives
                // 72.5.
                if (!float.TryParse(p.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out converted))
                    converted = 0;

                // The field shows the parsed number in the current culture, while the raw text is
                // kept for Weight.
                txtWeight.Text = converted.ToString();
                this._weightValue = p;

                return true;
            }, this.Weight, EDBMIFormView.MinWeightValue, EDBMIFormView.MaxWeightValue);
            dialog.Show();
        }

        /// <summary>
        /// Re-parses the kept dialog text on each read, giving 0 for empty or invalid text.
        /// </summary>
        public float Weight
        {
            get
            {
                float converted;
                if (!float.TryParse(this._weightValue.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out converted))
                    converted = 0;
                return converted;
            }
        }

        /// <summary>
        /// Shows a waiting state and runs the save command. If a validation message is set when
        /// Execute returns, it restores the send look and shows that message.
        /// </summary>
        private void SubmitForm(object sender, EventArgs e)
        {
            _btnSave.Text = "Waiting".Local();
            _btnSave.SetBackgroundColor(Color.LightGray);
            VM.CommandSave.Execute();

            if (!string.IsNullOrEmpty(VM.ValidationMessage))
            {
                BackSend();
                AlertView.ShowConfirm("", VM.ValidationMessage, "Ok".Local(), null);
            }


        }

        /// <summary>
        /// Starts a new entry: resets height to 180, weight to 1 and the comment, restores the send
        /// look, switches the button back to submit mode and runs CommandNew.
        /// </summary>
        private void InitForm(object sender, EventArgs e)
        {
            VM.Height = 180;
            VM.Weight = 1;

            VM.Comment = string.Empty;
            editTextComment.Text = string.Empty;
            BackSend();

            // Removing one handler before adding the other leaves one handler on the button, so a
            // single tap never both resets and submits.
            _btnSave.Click -= InitForm;
            _btnSave.Click += SubmitForm;

            VM.CommandNew.Execute();

        }

        /// <summary>
        /// On a confirm from the view model, the button becomes New and is rewired to InitForm,
        /// then the base class shows the message.
        /// </summary>
        private void HandleResponse(object sender, Cirrious.CrossCore.Core.MvxValueEventArgs<ConfirmMessage> e)
        {
            _btnSave.SetBackgroundColor(Resources.GetColor(Resource.Color.theme));
            _btnSave.Text = "New".Local();

            _btnSave.Click -= SubmitForm;
            _btnSave.Click += InitForm;

            HandleMessage(sender, e);

        }

        private void BackSend()
        {
            _btnSave.SetBackgroundColor(Resources.GetColor(Resource.Color.theme));
            _btnSave.Text = "sendStr".Local();
        }

        public override void HandleError(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            BackSend();
            base.HandleError(sender, e);
        }

        #region Navigation


        /// <summary>
        /// Old subscriptions are disposed first so repeated resumes don't stack handlers.
        /// </summary>
        protected override void OnResume()
        {
            if (this._errorInteractionSubscription != null)
                this._errorInteractionSubscription.Dispose();
            if (this._confirmInteractinSubscription != null)
                this._confirmInteractinSubscription.Dispose();

            this._errorInteractionSubscription =
                VM.ErrorInteraction.WeakSubscribe(this.HandleError);

            this._confirmInteractinSubscription =
                VM.ConfirmInteraction.WeakSubscribe(HandleResponse);

            base.OnResume();
        }


        #endregion Navigation

    }
}
