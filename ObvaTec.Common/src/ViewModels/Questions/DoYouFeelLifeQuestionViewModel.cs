/*
 * Defines the pregnancy yes/no question with a comment, which stores its answer in a
 * PregnantRecord's DoYouFeelLife field and its comment on the shared record.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class DoYouFeelLifeQuestionViewModel : YesNoAndCommentViewModel
    {
        public DoYouFeelLifeQuestionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get { return "doyoufeellifeDescription".Local(); }
        }

        public override string ShortName
        {
            get { return "doyoufeellifeDescriptionShort".Local(); }
        }

        public override string IconName
        {
            get { return "list_doyoufeellife_grey"; }
        }

        public override string BackImageName
        {
            get { return "list_back_land_3"; }
        }

        /// <summary>
        /// Expects a PregnantRecord; the comment goes to Comment on the WizardRecord base, so it
        /// shares that field with every other step that writes a comment to the same record.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record as PregnantRecord).DoYouFeelLife = Answer;
            record.Comment = Comment;
        }

        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as PregnantRecord).DoYouFeelLife;
            Comment = record.Comment;
        }
    }
}
