/*
 * Binds a FallRegistration model to the shared form base under the localised "FallRegistration"
 * title. It adds no value conversion and relies on the base submit handling.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.AutoForm;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public class EDFallRegistrationViewModel : BaseFormViewModel
    {
        private FallRegistration _fallRegistrationData;

        public EDFallRegistrationViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) 
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _fallRegistrationData = new FallRegistration();
        }

        public override IAutoFormModel AutoFormModel
        {
            get { return _fallRegistrationData; }
            set
            {
                // The cast throws InvalidCastException for any other model type. The notification
                // lets the view rebind to the new model.
                _fallRegistrationData = (FallRegistration)value;
                RaisePropertyChanged(() => AutoFormModel);
            }
        }

        public string FormName { get { return "FallRegistration".Local(); } }
        public override string Title { get { return FormName; } }
    }
}
