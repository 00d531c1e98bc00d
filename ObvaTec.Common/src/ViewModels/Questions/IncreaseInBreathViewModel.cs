/*
 * Defines the COPD yes/no question about increased breathing difficulty, which stores its answer
 * in DifficultyBreathing and reads its progress links from fixed step positions in the container.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class IncreaseInBreathViewModel : YesNoViewModel
    {
        public IncreaseInBreathViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get { return "increaseInBreath".Local(); }
        }

        public override string ShortName
        {
            get { return "increaseInBreathShort".Local(); }
        }

        public override string IconName
        {
            get { return "list_breath_grey"; }
        }

        public override string BackImageName
        {
            get { return "list_back_land_2";}
        }

        /// <summary>
        /// True only when the container's step at index 2 and this step are both done;
        /// ContainerView must be set first.
        /// </summary>
        public override bool IsPrevDone
        {
            get { return ContainerView.Steps[2].IsDone && IsDone; }
        }

        public override bool IsNextDone
        {
            // True only when the container's step at index 4 and this step are both done, e.g.
            // false while that step is still unanswered.
            get { return ContainerView.Steps[4].IsDone && IsDone; }
        }

        /// <summary>
        /// Expects a COPDRecord; only the answer is saved.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record as COPDRecord).DifficultyBreathing = Answer;
        }

        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as COPDRecord).DifficultyBreathing;
        }
    }
}
