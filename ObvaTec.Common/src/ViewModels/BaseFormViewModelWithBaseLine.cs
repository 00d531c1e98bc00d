/*
 * Extends the form view model with a second, baseline form model. Init stores the target user on
 * both the form model and the view model, then hands over to the subclass to load its baseline.
 * Every resume first runs the inherited resume action. It then reads the baseline model by
 * reflection and raises visibility changes for the fields linked to each answer.
 */
using System.Linq;
using System.Reflection;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.AutoForm;

namespace ObvaTec.Common.ViewModels
{
    public abstract class BaseFormViewModelWithBaseLine : BaseFormViewModel
    {
        protected bool _baseLineNotAvialable;
        public abstract IAutoFormModel BaseLineAutoFormModel { get; set; }

        public BaseFormViewModelWithBaseLine(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        /// <summary>
        /// LoadBaseLine runs only after both user ids are set, so a subclass's loader can read
        /// TargetUserId or the form model's target user.
        /// </summary>
        public void Init(string userid)
        {
            AutoFormModel.FormTargetUserId = userid;
            this.TargetUserId = userid;
            
            LoadBaseLine();
        }

        public abstract void LoadBaseLine();

        public override IMvxCommand CommandOnResume
        {
            get
            {
                // Each read of this property builds a new command. The base resume action runs
                // before the visibility check, so anything it refreshes is already done when the
                // baseline answers are read.
                return new MvxCommand(() =>
                {
                    base.CommandOnResume.Execute();
                    CheckVisible();
                });
            }
        }

        private void CheckVisible()
        {

            // The first filter keeps only properties that carry an AutoFormAttribute. The second
            // can then read FieldsToDoVisible without a null attribute, and it keeps only
            // properties that actually list fields to show.
            var autoProperty = BaseLineAutoFormModel.GetType()
                .GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes<AutoFormAttribute>().Any())
                .Where(x => x.GetCustomAttribute<AutoFormAttribute>().FieldsToDoVisible.Any());

            foreach (var p in autoProperty.ToList())
                {

                    var formState =
                        p.GetCustomAttribute<AutoFormAttribute>();
                    // Example: with an answer of 2 and a CheckIndexVisibility of 2, true is raised
                    // for the listed fields; with an answer of 3, false is raised.
                    var answer = (int?)p.GetValue(BaseLineAutoFormModel);

                    _changeVisibilityInteraction.Raise(formState.FieldsToDoVisible, formState.AnswerName,
                        formState.CheckIndexVisibility == answer);
                }

         
        }
    }
}
