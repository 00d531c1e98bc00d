/*
 * Runs the pulse oximeter measurement as a standalone screen and supplies the view model for its
 * manual entry dialog. On creation the activity picks a theme by device size, loads the heart-rate
 * layout, marks the view model standalone and subscribes to its manual-input and error
 * interactions. A manual-input request wraps the same NoninViewModel in a NoninDialogViewModel and
 * shows a NoninDialog. Confirming writes pulse and saturation to DeviceRecord only when both are
 * in range.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.ExtensionMethods.Binding;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.UI.Health;
using Object = Java.Lang.Object;

namespace ObvaTec.Droid.UI.Health
{
    [MvxViewFor(typeof(NoninViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class NoninActivity : BaseVisibleActivity 
    {
        #region Private interactions
        /// <summary>
        /// Both subscriptions are weak, so the returned tokens are held in fields to keep them
        /// alive as long as the activity.
        /// </summary>
        private IDisposable _manualInputInteractionSubscription;
        private IDisposable _errorSubscribe;
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            // The theme is applied before base.OnCreate and SetContentView so the layout is
            // inflated with it.
            if (this.IsPhone())
                this.SetTheme(Resource.Style.DarkTheme);
            else
                this.SetTheme(Resource.Style.DarkTheme_Tablet);

            base.OnCreate(bundle);
            this.RegisterWithPresenter();

            // Set to true here, whereas the GeneralMeasureStep constructor that takes a view model
            // sets it to false.
            HeartRateViewModel.IsStandAlone = true;

            SetContentView(Resource.Layout.view_measure_heartrate);

            _manualInputInteractionSubscription = HeartRateViewModel.ManualInputInteraction.WeakSubscribe(DoNoninManualInput);

            // The wizard's Nonin step uses this same layout; here txtMeasure2 is hidden and
            // txtMeasurePatientDetails is shown.
            var txtMeasure2 = FindViewById<TextView>(Resource.Id.txtMeasure2);
            txtMeasure2.Visibility = ViewStates.Gone;

            _errorSubscribe = HeartRateViewModel.ErrorInteraction.WeakSubscribe<ErrorMessage>(HandleError);
            var txtMeasurePatientDetails = FindViewById<EditText >(Resource.Id.txtMeasurePatientDetails);
            txtMeasurePatientDetails.Visibility = ViewStates.Visible;

            // StateAlwaysHidden keeps the soft keyboard hidden when the window gains focus, even
            // with an EditText now visible.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        void DoNoninManualInput(object sender, EventArgs eventArgs)
        {
            var customViewModel = new NoninDialogViewModel(HeartRateViewModel);
            // The dialog calls this with the entered pulse and saturation. OKCommand validates
            // them before anything is written, and true is returned even when the values are
            // rejected.
            var cb = new Func<int, float, bool>((p, o) =>
            {
                customViewModel.Pulse = p;
                customViewModel.O2 = o;
                customViewModel.OKCommand.Execute();
                return true;
            });

            // The bounds 30 to 220 and 0 to 100 passed to the dialog match IsPulseValid and
            // IsO2Valid.
            var dialog = new Controls.NoninDialog(this, LanguageExtensions.Local("ManualNoninTextTitle"), string.Empty,
                                                  LanguageExtensions.Local("Ok"), LanguageExtensions.Local("Cancel"), cb,
                                                  customViewModel.Pulse, customViewModel.O2, 30, 220, 0, 100);

            dialog.Show();
        }

        private NoninViewModel HeartRateViewModel
        {
            get
            {
                return (NoninViewModel)ViewModel;
            }
        }
    }

    public class NoninDialogViewModel : BaseTextProvidingViewModel
    {
        private int _pulse;
        private float _o2;
        private readonly NoninViewModel _noninViewModel;

        public int Pulse
        {
            get { return _pulse; }
            set
            {
                _pulse = value;
                RaisePropertyChanged(() => Pulse);
                RaisePropertyChanged(() => IsPulseValid);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public float O2
        {
            get { return _o2; }
            set
            {
                _o2 = value;
                RaisePropertyChanged(() => O2);
                RaisePropertyChanged(() => IsO2Valid);
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Both checks must pass: pulse 25 with saturation 98 fails because 25 is below 30. Each
        /// setter raises change for the flags that depend on it, so bindings refresh them.
        /// </summary>
        public bool IsValid { get { return (IsPulseValid && IsO2Valid); } }
        public bool IsPulseValid { get { return (Pulse >= 30 && Pulse <= 220); } }
        public bool IsO2Valid { get { return (O2 >= 0 && O2 <= 100); } }

        public IMvxCommand OKCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    DoOK();
                });
            }
        }

        private void DoOK()
        {
            // Out-of-range values return without touching DeviceRecord, so the previous record
            // values stay.
            if (!IsO2Valid)
                return;
            if (!IsPulseValid)
                return;

            _noninViewModel.DeviceRecord.HeartRate = Pulse;
            _noninViewModel.DeviceRecord.OxygenSaturation = O2;
        }

        /// <summary>
        /// Seeds Pulse and O2 from the record, and the activity hands these to the dialog as its
        /// starting values.
        /// </summary>
        public NoninDialogViewModel(NoninViewModel noninViewModel)
        {
            _noninViewModel = noninViewModel;
            Pulse = _noninViewModel.DeviceRecord.HeartRate;
            O2 = _noninViewModel.DeviceRecord.OxygenSaturation;
        }
    }
}
