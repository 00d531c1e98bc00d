/*
 * Standalone screen for a Zephyr lung-function reading. It applies a phone or tablet theme, marks
 * the view model as standalone, hides the Bluetooth device id and shows the manual input field.
 * When the view model requests manual input, a dialog backed by ZephyrDialogViewModel opens. That
 * class parses the typed text, accepts values from 0 to 5 and stores the reading rounded to two
 * decimals in DeviceRecord.LungFunction.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Health;
using Math = System.Math;

namespace ObvaTec.Droid.UI.Measure
{
    [MvxViewFor(typeof(ZephyrViewModel))]
    [Activity(Label = "Fensabex Care",
        Theme = "@android:style/Theme.Black.NoTitleBar",
        ConfigurationChanges =
            ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ZephyrActivity : BaseVisibleActivity
    {
        private IDisposable _manualInputInteractionSubscription;
        private IDisposable _errorSubscribe;

        protected override void OnCreate(Bundle bundle)
        {
            // The theme is set before base.OnCreate and SetContentView because Android applies a
            // theme only to views created after SetTheme.
            if (this.IsPhone())
            {
                SetTheme(Resource.Style.AppTheme_Default_Main_Phone);
            }
            else
            {
                SetTheme(Resource.Style.AppTheme_Default_Main_Tablet);
            }

            base.OnCreate(bundle);
            CareActivityExtensionMethods.RegisterWithPresenter(this);
            MyZephyrViewModel.IsStandAlone = true;
            SetContentView(Resource.Layout.zephyr);

            _manualInputInteractionSubscription = MyZephyrViewModel.ManualInputInteraction.WeakSubscribe(DoZephyrManualInput);
            _errorSubscribe = MyZephyrViewModel.ErrorInteraction.WeakSubscribe(HandleError);
            var deviceItem = this.FindViewById<TextView>(Resource.Id.deviceBluetoothIDText);
            deviceItem.Visibility = ViewStates.Gone;

            var manualInput = this.FindViewById<EditText>(Resource.Id.editTextManualInput);
            manualInput.Visibility = ViewStates.Visible;
            // The soft keyboard starts hidden even though the manual input field is visible.
            this.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        private void DoZephyrManualInput(object sender, EventArgs eventArgs)
        {
            var dialogViewModel = new ZephyrDialogViewModel(MyZephyrViewModel);
            // The dialog opens with the current value parsed as a float and bounds of 0 to 5,
            // which match ZephyrDialogViewModel.IsValid.
            new ApolloMeasurementFev1Dialog(this, 
                "ManualZephyrTextTitle".Local(), 
                string.Empty, 
                string.Empty, 
                "Ok".Local(),
                "Cancel".Local(),
                reading =>
                {
                    // The text is stored first so FloatReading and IsValid reflect it; OKCommand
                    // then ignores invalid input, and the callback always returns true.
                    dialogViewModel.Reading = reading;
                    dialogViewModel.OKCommand.Execute();
                    return true;
                },
                dialogViewModel.FloatReading,
                0f,
                5f)
                .Show();
        }

        private ZephyrViewModel MyZephyrViewModel
        {
            get { return (ZephyrViewModel)ViewModel; }
        }
    }

    public class ZephyrDialogViewModel : BaseTextProvidingViewModel
    {
        private string _reading;

        private readonly ZephyrViewModel _zephyrViewModel;

        public string Reading
        {
            get { return _reading; }

            set
            {
                // FloatReading and IsValid are computed from this text, so all three notifications
                // are raised on every change.
                _reading = value;
                RaisePropertyChanged(() => Reading);
                RaisePropertyChanged(() => FloatReading);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public float FloatReading
        {
            get
            {
                float result;
                // A comma is read as a decimal point, so "1,24" and "1.24" both give 1.24; text
                // that cannot be parsed gives NaN.
                if (!float.TryParse(Reading.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    result = float.NaN;
                }
                return result;
            }
        }

        public IMvxCommand OKCommand
        {
            get
            {
                // A new command is built on every read, and it always runs DoOK.
                return new MvxCommand(() => DoOK());
            }
        }

        public bool IsValid
        {
            get
            {
                var f = FloatReading;
                if (float.IsNaN(f))
                {
                    return false;
                }

                // The bounds are inclusive: 5 is valid and 5.01 is not, and NaN is rejected above.
                if (f < 0f || f > 5f)
                    return false;

                return true;
            }
        }

        private void DoOK()
        {
            if (!IsValid)
                return;

            // The reading is rounded before it is stored, so 1.237 becomes 1.24. Invalid input
            // leaves LungFunction unchanged.
            _zephyrViewModel.DeviceRecord.LungFunction = Round(FloatReading);            
        }

        public ZephyrDialogViewModel(ZephyrViewModel zephyrViewModel)
        {
            _zephyrViewModel = zephyrViewModel;
            // Formats with the current UI culture, which may use a comma as the decimal separator;
            // FloatReading accepts that form.
            Reading = Round(_zephyrViewModel.DeviceRecord.LungFunction).ToString(CultureInfo.CurrentUICulture);
        }

        float Round(float lungFunction)
        {
            // Scales by 100, rounds to an integer and scales back: 1.237 gives 123.7, which rounds
            // to 124 and becomes 1.24. Math.Round's default rounds exact halves to the even
            // integer.
            return (float)Math.Round(lungFunction * 100) / 100;
        }
    }
}
