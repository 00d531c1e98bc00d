/*
 * Shows manual LungFunction entry for a wizard Zephyr step as a dialog fragment. The reading is
 * kept as text and parsed with either a comma or a dot as the decimal separator. It is accepted
 * only from 0 to 5 inclusive, and OKCommand stores it in the device record rounded to two
 * decimals. The dialog starts from the record's current value, rounded the same way.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.BluetoothPlugin.Devices.Zephyr;
using ObvaTec.Common.Services;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.Controls;

namespace ObvaTec.Droid.UI.Measure
{
    public sealed class ZephyrDialogFragment : MvxDialogFragment
    {
        private readonly Context _context;
        private ApolloMeasurementFev1Dialog _dialog;

        public DialogViewModel ViewModel
        {
            get { return (DialogViewModel) base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public ZephyrDialogFragment()
        {
        }

        public ZephyrDialogFragment(Context context, ZephyrViewModel zephyrViewModel)
        {
            _context = context;
            ViewModel = new DialogViewModel(zephyrViewModel);
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            EnsureBindingContextSet(savedState);
            // A missing view model dismisses the fragment and falls back to the base dialog.
            if (ViewModel == null)
            {
                DismissAllowingStateLoss();
                return base.OnCreateDialog(savedState);
            }
            // The dialog hands back raw text, which is stored as Reading so FloatReading and
            // IsValid parse it before OKCommand decides. True is returned even when the reading is
            // rejected.
            var cb = new Func<string, bool>(n =>
            {
                ViewModel.Reading = n;
                ViewModel.OKCommand.Execute();
                return true;
            });

            _dialog = new ApolloMeasurementFev1Dialog(_context, LanguageExtensions.Local("ManualZephyrTextTitle"), string.Empty,
                                                                 string.Empty, LanguageExtensions.Local("Ok"), LanguageExtensions.Local("Cancel"), cb,
                                                                 ViewModel.FloatReading, 0, 5);

            return _dialog;
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public class DialogViewModel : BaseTextProvidingViewModel
        {
            private string _reading;
            private readonly ZephyrViewModel _zephyrViewModel;

            public string Reading
            {
                get { return _reading; }
                set
                {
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
                    float n;
                    // Commas become dots and parsing uses the invariant culture, so "2,5" and
                    // "2.5" both give 2.5. Text that does not parse becomes NaN.
                    if (!float.TryParse(Reading.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out n))
                        n = float.NaN;
                    return n;
                }
            }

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

            public bool IsValid
            {
                get
                {
                    var floatReading = FloatReading;
                    // NaN fails both range comparisons as well, but this check makes unparsable
                    // text invalid explicitly.
                    if (float.IsNaN(floatReading))
                        return false;
                    return floatReading >= 0 && floatReading <= 5;
                }
            }

            private void DoOK()
            {
                if (!IsValid)
                    return;

                // Example: a reading of 1.237 is stored as 1.24.
                _zephyrViewModel.DeviceRecord.LungFunction = Round(FloatReading);
            }

            public DialogViewModel(ZephyrViewModel zephyrViewModel)
            {
                _zephyrViewModel = zephyrViewModel;
                // Formatted with the current UI culture, so a comma-decimal culture shows 1.24 as
                // "1,24", which FloatReading reads back as 1.24.
                Reading = Round(_zephyrViewModel.DeviceRecord.LungFunction).ToString(CultureInfo.CurrentUICulture);
            }
            /// <summary>
            /// Scales by 100, rounds to a whole number and scales back, keeping two decimals: 3.456
            /// becomes 345.6, then 346, then 3.46.
            /// </summary>
            private float Round(float lungFunction) { return (float) Math.Round(lungFunction * 100) / 100; }
        }
    }
}
