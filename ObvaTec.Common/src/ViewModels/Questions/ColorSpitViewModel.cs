/*
 * Defines the coloured sputum yes/no question with a comment, which writes its answer and comment
 * into a COPDRecord and reports done-state for the progress display.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class ColorSpitViewModel : YesNoAndCommentViewModel
    {
        public ColorSpitViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get { return "colorSplit".Local(); }
        }

        public override string ShortName
        {
            get { return "colorSplitShort".Local(); }
        }

        public override string IconName
        {
            get { return "list_spit_grey"; }
        }

        public override string BackImageName
        {
            get { return "list_back_land_3"; }
        }

        /// <summary>
        /// True only when the container's step at index 4 and this step are both done.
        /// </summary>
        public override bool IsPrevDone
        {
            get { return ContainerView.Steps[4].IsDone && IsDone; }
        }

        /// <summary>
        /// Always reports false, so no forward progress link is shown from this step.
        /// </summary>
        public override bool IsNextDone
        {
            get { return false; }
        }

        /// <summary>
        /// Expects a COPDRecord; the direct cast means any other record type throws
        /// InvalidCastException.
        /// </summary>
        public override void SaveTo(WizardRecord baserecord)
        {
            var record = (COPDRecord) baserecord;
            record.ColoredSputum = Answer;
            record.Comment = Comment;
        }

        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as COPDRecord).ColoredSputum;
            Comment = (record as COPDRecord).Comment;
        }
    }
}
