/*
 * Bindable pulse oximeter reading. Each setter notifies for its value and for IsValid and AsText,
 * which derive from both values.
 */
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.BluetoothPlugin.Devices.Nonin
{
    public class NoninRecord : MvxNotifyPropertyChanged, IDeviceRecord
    {
        #region Fields

        private int _heartRate;

        public int HeartRate
        {
            get { return _heartRate; }
            set
            {
                _heartRate = value;
                RaisePropertyChanged(() => HeartRate);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => AsText);
            }
        }

        private float _oxygenSaturation;

        public float OxygenSaturation
        {
            get { return _oxygenSaturation; }
            set
            {
                _oxygenSaturation = value;
                RaisePropertyChanged(() => OxygenSaturation);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => AsText);
            }
        }

        #endregion Fields

        #region IDeviceRecord Members

        public bool IsValid
        {
            // Valid only when both values are positive; the parser stores 0 for anything out of
            // range.
            get { return HeartRate > 0 && OxygenSaturation > 0; }
        }

        public string AsText
        {
            get
            {
                // The first placeholder is SpO2, taken from the second argument. HeartRate 72 and
                // OxygenSaturation 97.6 give "97% SpO2  72 s/m": the cast truncates, and a zero
                // value shows as "?".
                return string.Format("{1}% SpO2  {0} s/m", HeartRate > 0 ? HeartRate.ToString() : "?",
                    OxygenSaturation > 0 ? ((int)OxygenSaturation).ToString() : "?");
            }
        }

        public override string ToString()
        {
            return AsText;
        }

        public string FormTargetUserId { get; set; }

        #endregion
    }
}
