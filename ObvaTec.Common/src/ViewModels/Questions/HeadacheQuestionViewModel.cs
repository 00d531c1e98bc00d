/*
 * Defines the headache yes/no question, which copies its answer to and from the Headache field of
 * a PregnantRecord. Its direct base is YesNoViewModel, so the container treats it as a yes/no
 * prompt step.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class HeadacheQuestionViewModel : YesNoViewModel
    {
        public HeadacheQuestionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get { return "headacheDescription".Local(); }
        }

        public override string ShortName
        {
            get { return "headacheDescriptionShort".Local(); }
        }

        public override string IconName
        {
            get { return "list_headhache_grey"; }
        }

        public override string BackImageName
        {
            get { return "list_back_land_2"; }
        }

        /// <summary>
        /// Expects a PregnantRecord; no comment is stored by this step.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record  as PregnantRecord).Headache = Answer;
        }

        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as PregnantRecord).Headache;
        }
    }
}
