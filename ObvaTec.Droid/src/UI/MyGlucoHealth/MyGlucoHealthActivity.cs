/*
 * Activity for a blood-sugar reading screen that opens a numeric dialog, backed by
 * MyGlucoHealthDialogViewModel, when its view model asks for manual input. The dialog view model
 * holds the typed text and parses it leniently as a float. It checks the value lies between 0.1
 * and 400 and, on OK, writes it rounded to two decimals into the main view model's
 * DeviceRecord.BloodSugar.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth;
using ObvaTec.Common;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.MyGlucoHealth;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Health;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.UI.Utils;
using System.Resources;
using ObvaTec.Common.Services;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Droid.UI.MyGlucoHealth
{
    [MvxViewFor(typeof(MyGlucoHealthViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar",
      ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MyGlucoHealthActivity : BaseVisibleActivity
    {
        private IDisposable _manualInputInteractionSubscription;
        private IDisposable _errorSubscribe;
        
        protected override void OnCreate(Bundle bundle)
        {
            // The theme is chosen by screen size before base.OnCreate, as in the measurement
            // wizards.
            if (this.IsPhone())
            {
                this.SetTheme(Resource.Style.ColorScheme_Event_Default_NoActionBar);
            }
            else
            {
                this.SetTheme(Resource.Style.ColorScheme_Event_Default_NoActionBar_Fullscreen);
            }
            base.OnCreate(bundle);
            this.RegisterWithPresenter();
            SetContentView(Resource.Layout.screen_mygluco);

            // Tokens are kept in fields so the weak subscriptions last as long as the activity.
            _manualInputInteractionSubscription = MainViewModel.ManualInputInteraction.WeakSubscribe(ShowManualMyGlucoHealthInputView);
            _errorSubscribe = MainViewModel.ErrorInteraction.WeakSubscribe(HandleError);

            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        private void okClicked(object sender, DialogClickEventArgs e)
        {
            
        }

        private void ShowManualMyGlucoHealthInputView(object sender, EventArgs eventArgs)
        {
            var dialog = new MyGlucoHealthDialogViewModel(MainViewModel);
            Func<string, bool> okClicked = p =>
            {
                dialog.Reading = p;
                dialog.OKCommand.Execute(null);
                return true;
            };
            // The last two numbers match the 0.1 to 400 bounds that IsMyGlucoHealthValid checks.
            // The dialog starts from the current reading parsed back to a float.
            var bloodsugarDialog = new BloodSugarDialog(this, "ManualBloodSugarTextTitle".Local(), string.Empty, "Ok".Local(), "Cancel".Local(), okClicked, dialog.FloatReading, 0.1f, 400);
            bloodsugarDialog.Show();
        }

        private MyGlucoHealthViewModel MainViewModel
        {
            get { return (MyGlucoHealthViewModel)ViewModel; }
        }
    }

    public class MyGlucoHealthDialogViewModel : BaseTextProvidingViewModel
    {
        private string _reading;
        private readonly MyGlucoHealthViewModel _MyGlucoHealthViewModel;

        public string Reading 
        { 
            get 
            {
                return _reading;
            } 
            set
            {
                // FloatReading and IsMyGlucoHealthValid are derived from Reading, so change
                // notifications are raised for all three.
                _reading = value;
                this.RaisePropertyChanged(() => Reading);
                this.RaisePropertyChanged(() => FloatReading);
                this.RaisePropertyChanged(() => IsMyGlucoHealthValid);
            } 
        }

        public float FloatReading
        {
            get
            {
                float value;
                // Commas become dots before an invariant parse, so "5,6" and "5.6" both give 5.6.
                // Text that still fails, such as "1.234,5", gives NaN.
                if (!float.TryParse(Reading.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    value = float.NaN;
                }
                return value;                
            }
        }

        public bool IsMyGlucoHealthValid
        {
            get
            {
                float lungvalue = FloatReading;
                if (float.IsNaN(lungvalue))
                {
                    return false;
                }
                // Both bounds are inclusive: 0.1 and 400 pass, while 0.09 and 400.5 fail.
                return lungvalue >= 0.1f
                    && lungvalue <= 400;
            }
        }

        public IMvxCommand OKCommand
        {
            get
            {
                // A new command is created on each read. It has no CanExecute, so validity is
                // checked inside DoOK.
                return new MvxCommand(() =>
                {
                    DoOK();
                });
            }
        }
        
        private void DoOK()
        {
            // An invalid or unparseable reading leaves DeviceRecord.BloodSugar unchanged.
            if (!IsMyGlucoHealthValid)
            {
                return;
            }
            _MyGlucoHealthViewModel.DeviceRecord.BloodSugar = Round(FloatReading);
        }

        public MyGlucoHealthDialogViewModel(MyGlucoHealthViewModel MyGlucoHealthViewModel)
        {
            _MyGlucoHealthViewModel = MyGlucoHealthViewModel;
            // The starting text uses the UI culture, which may write a decimal comma;
            // FloatReading's comma replacement reads it back.
            Reading = Round(_MyGlucoHealthViewModel.DeviceRecord.BloodSugar).ToString (System.Globalization.CultureInfo.CurrentUICulture);
        }

        private float Round(float lungFunction)
        {
            // Rounds to two decimals, so 5.678 becomes 5.68. Math.Round rounds halves to even, so
            // 0.125 gives 0.12.
            return (float)Math.Round(lungFunction * 100f) / 100f;
        }
    }
}
