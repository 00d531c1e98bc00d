/*
 * Bindable lung function reading; setting LungFunction also notifies IsValid and AsText.
 */
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;

namespace ObvaTec.BluetoothPlugin.Devices.Zephyr
{
    public class ZephyrRecord : MvxNotifyPropertyChanged, IDeviceRecord
    {
        #region Fields

        private float _lungFunction;

        public float LungFunction
        {
            get { return _lungFunction; }
            set
            {
                _lungFunction = value;
                RaisePropertyChanged(() => LungFunction);
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => AsText);
            }
        }
        #endregion
        public bool IsValid
        {
            // A default record, as the parser returns while waiting for data, holds 0 and is
            // invalid.
            get { return LungFunction > 0; }
        }

        public string AsText
        {
            // Uses two decimals in the current culture, e.g. 3.45 gives "3.45" and 0 gives "0.00".
            get { return string.Format("{0}", LungFunction.ToString("0.00")); }
        }

        public override string ToString()
        {
            return AsText;
        }

        public string FormTargetUserId { get; set; }
    }
}
