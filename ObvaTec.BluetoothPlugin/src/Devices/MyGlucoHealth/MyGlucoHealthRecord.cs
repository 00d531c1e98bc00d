/*
 * Bindable blood sugar reading with a measurement date. Each setter raises change notices for its
 * own property and for the derived IsValid and AsText.
 */
using System;
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.BluetoothPlugin.Devices.MyGlucoHealth
{
    public class MyGlucoHealthRecord : MvxNotifyPropertyChanged, IDeviceRecord
    {
        #region Fields

        private DateTime _measurementDate;
        public DateTime MeasurementDate
        {
            get { return _measurementDate; }
            set
            {
                _measurementDate = value;
                RaisePropertyChanged(() => MeasurementDate);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => AsText);
            }
        }

        private float _bloodSugar;
        public float BloodSugar
        {
            get { return _bloodSugar; }
            set
            {
                _bloodSugar = value;
                RaisePropertyChanged(() => BloodSugar);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => AsText);
            }
        }

        #endregion Fields

        #region IDeviceRecord Members

        public bool IsValid
        {
            // Both parts are required. A default DateTime equals MinValue, so a record whose date
            // was never set is invalid even with a positive value.
            get { return MeasurementDate > DateTime.MinValue && BloodSugar > 0; }
        }

        public string AsText
        {
            get
            {
                // Shows one decimal, e.g. 5.62 gives "5.6 mmol/l", while zero or less shows "?
                // mmol/l". The decimal separator follows the current culture.
                return string.Format("{0} mmol/l", BloodSugar > 0 ? BloodSugar.ToString("0.0") : "?");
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
