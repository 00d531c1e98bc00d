/*
 * Asks the sight-impairment yes/no question in the pregnancy wizard, supplying localized long and
 * short texts, its list icon and background, and mapping its Answer to the SightImpairment field
 * of a PregnantRecord.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Security;

namespace ObvaTec.Common.ViewModels.Questions
{
    public class SightImpairmentsQuestionViewModel : YesNoViewModel
    {
        public SightImpairmentsQuestionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public override string Name
        {
            get
            {
                return "sightImpairmentDescription".Local();
            }
        }

        public override string ShortName
        {
            get
            {
                return "sightImpairmentDescriptionShort".Local();
            }
        }

        public override string IconName
        {
            get
            {
                return "list_sight_grey";
            }
        }

        public override string BackImageName
        {
            get { return "list_back_land_2"; }
        }

        /// <summary>
        /// The record must be a PregnantRecord; with any other type the as-cast yields null and the
        /// assignment throws a NullReferenceException.
        /// </summary>
        public override void SaveTo(WizardRecord record)
        {
            (record as PregnantRecord).SightImpairment = Answer;
        }

        /// <summary>
        /// Restores Answer from the same field, with the same PregnantRecord requirement as SaveTo.
        /// </summary>
        public override void LoadFrom(WizardRecord record)
        {
            Answer = (record as PregnantRecord).SightImpairment;
        }
    }
}
