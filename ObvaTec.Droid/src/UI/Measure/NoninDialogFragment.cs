/*
 * Shows manual pulse and oxygen saturation entry for a wizard Nonin step as a dialog fragment. The
 * constructor wraps the step's NoninViewModel in a DialogViewModel seeded from the device record.
 * OnCreateDialog builds a NoninDialog from those values. Confirming runs OKCommand, which writes
 * both values back to the record only when both are in range.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices.Nonin;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.UI.Measure
{
    public sealed class NoninDialogFragment : MvxDialogFragment
    {
        /// <summary>
        /// Null when the fragment was created through the parameterless constructor.
        /// </summary>
        private readonly Context _context;
        private NoninDialog _dialog;

        public DialogViewModel ViewModel
        {
            get { return (DialogViewModel) base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Leaves the context and view model unset; OnCreateDialog then dismisses the fragment.
        /// </summary>
        public NoninDialogFragment()
        {
        }

        public NoninDialogFragment(Context context, NoninViewModel noninViewModel)
        {
            _context = context;
            ViewModel = new DialogViewModel(noninViewModel);
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            EnsureBindingContextSet(savedState);
            // With no view model there is nothing to edit. The fragment dismisses itself, allowing
            // state loss, yet still returns a dialog because OnCreateDialog must return one.
            if (ViewModel == null)
            {
                DismissAllowingStateLoss();
                return base.OnCreateDialog(savedState);
            }
            // Both values are set before OKCommand runs, so its range checks see what was entered.
            // True is returned whether or not the values were stored.
            var cb = new Func<int, float, bool>((p, o) =>
            {
                ViewModel.Pulse = p;
                ViewModel.O2 = o;
                ViewModel.OKCommand.Execute();
                return true;
            });

            _dialog = new NoninDialog(_context, LanguageExtensions.Local("ManualNoninTextTitle"), string.Empty,
                                                LanguageExtensions.Local("Ok"), LanguageExtensions.Local("Cancel"), cb,
                                                ViewModel.Pulse, ViewModel.O2, 30, 220, 0, 100);

            return _dialog;
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public class DialogViewModel : BaseTextProvidingViewModel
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

            public bool IsValid { get { return IsPulseValid && IsO2Valid; } }
            public bool IsPulseValid { get { return (Pulse >= 30 && Pulse <= 220); } }
            public bool IsO2Valid { get { return (O2 >= 0 && O2 <= 100); } }

            public IMvxCommand OKCommand
            {
                get
                {
                    // Each read of OKCommand creates a new command.
                    return new MvxCommand(() =>
                        {
                            DoOK();
                        });
                }
            }

            private void DoOK()
            {
                // Example: pulse 72 with saturation 101 fails IsO2Valid, so neither value reaches
                // DeviceRecord.
                if (!IsO2Valid)
                    return;
                if (!IsPulseValid)
                    return;

                _noninViewModel.DeviceRecord.HeartRate = Pulse;
                _noninViewModel.DeviceRecord.OxygenSaturation = O2;
            }

            public DialogViewModel(NoninViewModel noninViewModel)
            {
                _noninViewModel = noninViewModel;
                Pulse = _noninViewModel.DeviceRecord.HeartRate;
                O2 = _noninViewModel.DeviceRecord.OxygenSaturation;
            }
        }
    }
}
