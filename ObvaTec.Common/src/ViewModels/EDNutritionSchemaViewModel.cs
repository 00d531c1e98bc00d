/*
 * Binds a NutritionSchema model to the shared form base under the localised "NutriEvalutation"
 * title, with no value conversion of its own.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.AutoForm;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public class EDNutritionSchemaViewModel : BaseFormViewModel
    {
        private NutritionSchema _nutritionSchemaData;

        public EDNutritionSchemaViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _nutritionSchemaData = new NutritionSchema();
            // Overrides the inherited _incrementIndex with 1 for this form only.
            _incrementIndex = 1;
        }

        public override IAutoFormModel AutoFormModel
        {
            get { return _nutritionSchemaData; }
            set
            {
                // The cast throws InvalidCastException for any other model type. The change
                // notification makes the view rebind.
                _nutritionSchemaData = (NutritionSchema)value;
                RaisePropertyChanged(() => AutoFormModel);
            }
        }

        public string FormName { get { return "NutriEvalutation".Local(); } }
        public override string Title { get { return FormName; } }
    }
}
