/*
 * Runs a stand-alone weight screen. A manual-input event from WeightViewModel opens a dialog
 * backed by WeightDialogViewModel, which keeps the weight as text. That text is parsed with either
 * a comma or a dot as the decimal mark. OK stores the weight, rounded to two decimals, only if it
 * lies within 0.1–400, and sets Done. After a configuration change the layout is inflated again
 * and the comment controls are shown again.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Measure;
using Android.Widget;

namespace ObvaTec.Droid.UI.Health
{
    [MvxViewFor(typeof (WeightViewModel))]
    [Activity(Label = "Fensabex Care",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        Theme = "@android:style/Theme.Black.NoTitleBar")]
    public class WeightActivity : BaseVisibleActivity
    {
        private IDisposable _manualInputInteractionSubscription;
        private IDisposable _errorSubscribe;
        /// <summary>
        /// Set to true in OnCreate; it decides whether the comment controls are shown after each
        /// SetContentView.
        /// </summary>
        private bool _isStandAlone;
        protected override void OnCreate(Bundle bundle)
        {
            if (this.IsPhone())
            {
                SetTheme(Resource.Style.Theme_ObvaTec_phone);
            }
            else
            {
                SetTheme(Resource.Style.Theme_ObvaTec_tablet);
            }

            base.OnCreate(bundle);
            
            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.Weight);
            _manualInputInteractionSubscription = MainViewModel.ManualInputInteraction
                .WeakSubscribe(ShowManualWeightInputView);

            // Must be set before SetVisibleCommentAndSend, or the comment controls stay in their
            // layout default.
            _isStandAlone = true;
            SetVisibleCommentAndSend();

            _errorSubscribe = MainViewModel.ErrorInteraction
                .WeakSubscribe<ErrorMessage>(HandleError);
            Window.SetSoftInputMode(Android.Views.SoftInput.StateAlwaysHidden);
        }

        /// <summary>
        /// Orientation and screen size changes are declared as handled, so the activity is not
        /// recreated. The layout is inflated again here for the new configuration, and the comment
        /// controls have to be shown once more.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            SetContentView(Resource.Layout.Weight);
            SetVisibleCommentAndSend();
            base.OnConfigurationChanged(newConfig);
        }
        private void SetVisibleCommentAndSend()
        {
            if (_isStandAlone)
            {
                FindViewById<EditText>(Resource.Id.beforeUseCommentInput).Visibility = Android.Views.ViewStates.Visible;
                FindViewById<Button>(Resource.Id.beforeUseCommentSend).Visibility = Android.Views.ViewStates.Visible;
            }
        }
        /// <summary>
        /// Each call creates a dialog model seeded from the current weight; the callback passes the
        /// raw entered text to Reading and then executes OK.
        /// </summary>
        private void ShowManualWeightInputView(object sender, EventArgs eventArgs)
        {
            var ViewModel = new WeightDialogViewModel(MainViewModel);
            Func<string, bool> callback = p =>
            {
                ViewModel.Reading = p;
                ViewModel.OKCommand.Execute();
                return true;
            };
            // 0.1f and 400f match the bounds that IsWeightValid checks.
            var dialog = new WeightDialog(this,
                Resource.String.ManualWeightTextTitle.Local(), string.Empty,
                Resource.String.Ok.Local(),
                Resource.String.Cancel.Local(),
                callback,
                ViewModel.Weight,
                0.1f, 400f);

            dialog.Show();
        }

        private WeightViewModel MainViewModel
        {
            get { return (WeightViewModel) ViewModel; }
        }
    }

    public class WeightDialogViewModel : BaseTextProvidingViewModel
{
        private readonly WeightViewModel _weightViewModel;

        public WeightDialogViewModel(WeightViewModel weightViewModel)
        {
            _weightViewModel = weightViewModel;

            if (_weightViewModel.Weight > 0)
            {
                // Rounds to two decimals and formats in the UI culture. For example, 72.456
                // becomes 72.46, which appears as "72,46" in a comma culture; the Weight getter
                // maps the comma back to a dot.
                Reading = Round(_weightViewModel.Weight).ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                Reading = "0";
            }
        }

        private string _reading;

        /// <summary>
        /// Setting the text also raises Weight and IsWeightValid, because both are derived from it.
        /// </summary>
        public string Reading
        {
            get { return _reading; }
            set
            {
                _reading = value;
                RaisePropertyChanged(() => Reading);
                RaisePropertyChanged(() => Weight);
                RaisePropertyChanged(() => IsWeightValid);
            }
        }

        public float Weight
        {
            get
            {
                float w;
                // Commas become dots before an invariant-culture parse, so "72,5" gives 72.5; text
                // that cannot be parsed gives NaN.
                if (!float.TryParse(Reading.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out w))
                {
                    w = float.NaN;
                }
                return w;
            }
        }

        public bool IsWeightValid
        {
            get
            {
                var w = Weight;
                // A NaN reading counts as invalid.
                if (float.IsNaN(w))
                {
                    return false;
                }
                return w >= 0.1f && w <= 400f;
            }
        }

        public IMvxCommand OKCommand
        {
            get
            {
                return new MvxCommand(() => DoOK());
            }
        }

        private void DoOK()
        {
            if (!IsWeightValid) { return; }

            _weightViewModel.Done = true;
            _weightViewModel.Weight = Round(Weight);
        }

        /// <summary>
        /// Multiplies by 100, rounds and divides by 100; 72.456 becomes 7245.6, then 7246, then
        /// 72.46. Math.Round uses banker's rounding at exact midpoints.
        /// </summary>
        private float Round(float lungFunction)
        {
            return ((float) Math.Round(lungFunction * 100)/100);
        }
    }
}
