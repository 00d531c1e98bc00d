/*
 * Runs a stand-alone blood pressure screen. OnCreate picks the theme, marks the view model
 * stand-alone, shows the comment controls and subscribes to the view model's manual-input and
 * error interactions. Each manual-input event opens a dialog backed by a fresh DialogViewModel.
 * That model holds systolic, diastolic and pulse values while the user edits them. On OK it copies
 * them into the screen's BloodPressureViewModel and sets Done, but only when every range check
 * passes and systolic is above diastolic.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Health;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Measure;

namespace ObvaTec.Droid.UI.Health
{
    [MvxViewFor(typeof (BloodPressureViewModel))]
    [Activity(Label = "Fensabex Care",
        Theme = "@android:style/Theme.Black.NoTitleBar",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BloodPressureActivity : BaseVisibleActivity
    {
        /// <summary>
        /// Keeps the objects returned by WeakSubscribe referenced for as long as the activity
        /// lives.
        /// </summary>
        private IDisposable _manualInputInteractionSubscription;
        private IDisposable _errorSubscribe;
         
        protected override void OnCreate(Bundle bundle)
        {
            // The theme has to be set before base.OnCreate and SetContentView, because Android
            // applies it when the views are inflated.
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
            // Marks the view model as stand-alone before the layout is set.
            BloodPressureViewModel.IsStandAlone = true;
            SetContentView(Resource.Layout.BloodPressure);

            // Each manual-input event from the view model opens a new dialog through
            // ShowManualBloodPressureInputView.
            _manualInputInteractionSubscription = MainViewModel.ManualInputInteraction
                .WeakSubscribe(ShowManualBloodPressureInputView);

            _errorSubscribe = MainViewModel.ErrorInteraction
                .WeakSubscribe<ErrorMessage>(HandleError);

            // These comment controls are shown explicitly here, in the stand-alone screen.
            FindViewById<EditText>(Resource.Id.beforeUseCommentInput).Visibility = Android.Views.ViewStates.Visible;
            FindViewById<Button>(Resource.Id.beforeUseCommentSend).Visibility = Android.Views.ViewStates.Visible;
            {
                var SendBtn = FindViewById<TextView>(Resource.Id.beforeUseCommentBtn);
                // Swaps the localized Next text for the localized send text inside the label; if
                // the label does not contain the Next text, it stays unchanged.
                SendBtn.Text = SendBtn.Text.Replace(Resource.String.Next.Local(), Resource.String.sendStr.Local());
            }
            // Keeps the soft keyboard hidden when the screen opens.
            Window.SetSoftInputMode(Android.Views.SoftInput.StateAlwaysHidden);
        }

        /// <summary>
        /// Casts the bound ViewModel; the cast throws if the bound model is not a
        /// BloodPressureViewModel.
        /// </summary>
        private BloodPressureViewModel BloodPressureViewModel
        {
            get { return (BloodPressureViewModel) ViewModel; }
        }

        /// <summary>
        /// Each call builds a new DialogViewModel seeded from the current readings. The callback
        /// always returns true, so whether the values reach the main model depends only on the
        /// validation in DoOK.
        /// </summary>
        private void ShowManualBloodPressureInputView(object sender, EventArgs eventArgs)
        {
            var ViewModel = new DialogViewModel(MainViewModel);
            Func<int, int, int, bool> callback = (sys, dia, pulse) =>
            {
                ViewModel.Sys = sys;
                ViewModel.Dia = dia;
                ViewModel.Pulse = pulse;
                ViewModel.OKCommand.Execute();
                return true;
            };

            // The three number pairs match the ranges that IsSysValid, IsDiaValid and IsPulseValid
            // check: 20–280, 20–280 and 30–220.
            var dialog = new BloodDialog(this,
                Resource.String.ManualBloodTextTitle.Local(), string.Empty,
                Resource.String.Ok.Local(),
                Resource.String.Cancel.Local(),
                callback,
                ViewModel.Sys, ViewModel.Dia, ViewModel.Pulse,
                20, 280, 20, 280, 30, 220);
            dialog.Show();
        }

        /// <summary>
        /// Casts the same ViewModel as BloodPressureViewModel does; the subscriptions and the
        /// dialog go through this property.
        /// </summary>
        private BloodPressureViewModel MainViewModel
        {
            get { return (BloodPressureViewModel) ViewModel; }
        }
    }

    /// <summary>
    /// Buffers the dialog's values so the main model changes only when a valid OK is executed.
    /// </summary>
    public class DialogViewModel : BaseTextProvidingViewModel
    {
        private readonly BloodPressureViewModel _bloodPressureViewModel;

        public DialogViewModel(BloodPressureViewModel bloodPressureViewModel)
        {
            _bloodPressureViewModel = bloodPressureViewModel;

            // Zero or negative readings start as 0, which fails validation; for example, a Sys of
            // -5 is seeded as 0.
            if (_bloodPressureViewModel.Sys > 0)
            {
                Sys = _bloodPressureViewModel.Sys;
            }
            else
            {
                Sys = 0;
            }

            if (_bloodPressureViewModel.Dia > 0)
            {
                Dia = _bloodPressureViewModel.Dia;
            }
            else
            {
                Dia = 0;
            }

            if (_bloodPressureViewModel.Pulse > 0)
            {
                Pulse = _bloodPressureViewModel.Pulse;
            }
            else
            {
                Pulse = 0;
            }
        }

        private int _sys, _dia, _pulse;

        /// <summary>
        /// The setter also raises IsSysValid, so anything bound to validity refreshes together with
        /// the value.
        /// </summary>
        public int Sys
        {
            get { return _sys; }
            set
            {
                _sys = value;
                RaisePropertyChanged(() => Sys);
                RaisePropertyChanged(() => IsSysValid);
            }
        }

        public int Dia
        {
            get { return _dia; }
            set
            {
                _dia = value;
                RaisePropertyChanged(() => Dia);
                RaisePropertyChanged(() => IsDiaValid);
            }
        }

        public int Pulse
        {
            get { return _pulse; }
            set
            {
                _pulse = value;
                RaisePropertyChanged(() => Pulse);
                RaisePropertyChanged(() => IsPulseValid);
            }
        }

        public bool IsSysValid
        {
            get { return Sys >= 20 && Sys <= 280; }
        }

        public bool IsDiaValid
        {
            get { return Dia >= 20 && Dia <= 280; }
        }

        public bool IsPulseValid
        {
            get { return Pulse >= 30 && Pulse <= 220; }
        }

        /// <summary>
        /// Also requires systolic to be strictly above diastolic: 120/80 with a pulse of 70 is
        /// valid, while 80/80 is not.
        /// </summary>
        public bool IsValid
        {
            get { return (IsSysValid && IsDiaValid && IsPulseValid) && Sys > Dia; }
        }

        /// <summary>
        /// Each read returns a new MvxCommand that wraps DoOK.
        /// </summary>
        public IMvxCommand OKCommand
        {
            get
            {
                return new MvxCommand(() => DoOK());
            }
        }

        /// <summary>
        /// Invalid input returns silently and leaves the main model untouched; otherwise all three
        /// values are copied and Done is set.
        /// </summary>
        private void DoOK()
        {
            if (!IsValid) { return; }

            _bloodPressureViewModel.Sys = Sys;
            _bloodPressureViewModel.Dia = Dia;
            _bloodPressureViewModel.Pulse = Pulse;
            _bloodPressureViewModel.Done = true;
        }
    }
}
