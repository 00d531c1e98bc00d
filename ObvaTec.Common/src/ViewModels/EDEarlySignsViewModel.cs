/*
 * Collects early-sign answers. Before submit it uses reflection to flip every AutoForm-marked
 * property of the model between "0" and "1", then hands over to the base submit preparation.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.AutoForm;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using System.Linq;
using System.Reflection;

namespace ObvaTec.Common.ViewModels
{
    public class EDEarlySignsViewModel : BaseFormViewModel
    {
        private EarlySignsSchemaData _earlySignsSchemaData;

        public EDEarlySignsViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _earlySignsSchemaData = new EarlySignsSchemaData();
        }

        public override IAutoFormModel AutoFormModel
        {
            get { return _earlySignsSchemaData; }
            set
            {
                _earlySignsSchemaData = (EarlySignsSchemaData)value;
                RaisePropertyChanged(() => AutoFormModel);
            }
        }

        public string FormName { get { return "EarlySigns".Local(); } }
        public override string Title { get { return FormName; } }

        protected override void PrepareDataToSubmit()
        {
            // Selects every runtime property that carries AutoFormAttribute, counting inherited
            // attributes, so newly marked fields are converted without any change here.
            var properties = AutoFormModel
                .GetType()
                .GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any());

            foreach (PropertyInfo sensor in properties)
            {
                var value = (sensor.GetValue(AutoFormModel));
                // Unanswered properties are null; they are skipped and stay null.
                if (value != null)
                {
                    int intValue = -1;
                    int.TryParse(value.ToString(), out intValue);

                    // A value that parses to 0 is stored as "1", and any other parsed number, such
                    // as 1 or 2, is stored as "0". The result is written back as a string.
                    if (intValue == 0)
                        intValue = 1;
                    else
                        intValue = 0;

                    sensor.SetValue(AutoFormModel, intValue.ToString());
                }

            }

            // Runs after the conversion, so the base step sees the flipped values.
            base.PrepareDataToSubmit();
        }
    }
}
