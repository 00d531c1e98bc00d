/*
 * Collects depression-scale answers as strings. Before submit it flips five of them between "0"
 * and "1", so they are scored the other way from the rest of the form; all other answers are
 * submitted as entered.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.AutoForm;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public class EDDepressionViewModel : BaseFormViewModel
    {
        /// <summary>
        /// Bound form model. After PrepareDataToSubmit runs, its five reversed answers hold the
        /// flipped values.
        /// </summary>
        private PostDepressionSchemaData _depressionSchemaData;

        public EDDepressionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _depressionSchemaData = new PostDepressionSchemaData();
        }

        public override IAutoFormModel AutoFormModel
        {
            get { return _depressionSchemaData; }
            set
            {
                _depressionSchemaData = (PostDepressionSchemaData) value;
                RaisePropertyChanged(() => AutoFormModel);
            }
        }


        /// <summary>
        /// Works in place on the bound model and does not call the base PrepareDataToSubmit.
        /// </summary>
        protected override void PrepareDataToSubmit()
        {
            _depressionSchemaData.AreYouOftenBored = InverseValue(_depressionSchemaData.AreYouOftenBored);
            _depressionSchemaData.AreYouReasonablySatisfiedWithYourLife = InverseValue(_depressionSchemaData.AreYouReasonablySatisfiedWithYourLife);
            _depressionSchemaData.DoYouOftenFeelHelpless = InverseValue(_depressionSchemaData.DoYouOftenFeelHelpless);
            _depressionSchemaData.DoYouThinkYouAreWorthless = InverseValue(_depressionSchemaData.DoYouThinkYouAreWorthless);
            _depressionSchemaData.WouldYouStillPreferToStayAtHome = InverseValue(_depressionSchemaData.WouldYouStillPreferToStayAtHome);
        }

        /// <summary>
        /// Only "0" becomes "1"; every other value, including "1", null or any other text, becomes
        /// "0". So "1" becomes "0" and "0" becomes "1".
        /// </summary>
        private string InverseValue(string depressionValue)
        {
            if (depressionValue == "0") return "1";
            return "0";
        }

        public string FormName { get { return "DepressionScale".Local(); } }
        public override string Title { get { return FormName; } }
    }
}
