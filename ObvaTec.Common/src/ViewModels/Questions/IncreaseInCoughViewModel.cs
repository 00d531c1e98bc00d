/*
 * Defines the COPD yes/no question about increased coughing, which stores its answer in
 * IncreasedCough and reads its progress links from fixed step positions in the container.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class IncreaseInCoughViewModel : YesNoViewModel
    {
        public IncreaseInCoughViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get { return "increasedCoughing".Local(); }
        }

        public override string ShortName
        {
            get { return "increasedCoughingShort".Local(); }
        }

        public override string IconName
        {
            get { return "list_cough_grey"; }
        }

        public override string BackImageName
        {
            get { return "list_back_land_2";}
        }

        public override bool IsPrevDone
        {
            // True only when the container's step at index 3 and this step are both done;
            // ContainerView must be set first.
            get { return ContainerView.Steps[3].IsDone && IsDone; }
        }

        public override bool IsNextDone
        {
            // True only when the container's step at index 5 and this step are both done, e.g.
            // false while that step is still unanswered.
            get { return ContainerView.Steps[5].IsDone && IsDone; }
        }

        /// <summary>
        /// Expects a COPDRecord; only the answer is saved.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record as COPDRecord).IncreasedCough= Answer;
        }

        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as COPDRecord).IncreasedCough;
        }
    }
}
