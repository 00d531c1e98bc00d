namespace ObvaTec.Common.ViewModels.Questions
{
    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Saml;

    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.Network.Reachability;
    
    /// <summary>
    /// Abdominal pain question view model.
    /// </summary>
    public class AbdominalPainQuestionViewModel : YesNoViewModel
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="AbdominalPainQuestionViewModel"/> class.
        /// </summary>
        /// <param name="reachability">Reachability.</param>
        /// <param name="careSamlLoginFactory">Saml login factory.</param>
        /// <param name="appSettings">Application settings.</param>
        public AbdominalPainQuestionViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return "abdominalDescription".Local();
            }
        }

        /// <summary>
        /// Gets the name of the short.
        /// </summary>
        /// <value>The name of the short.</value>
        public override string ShortName
        {
            get
            {
                return "abdominalPainDescriptionShort".Local();
            }
        }

        /// <summary>
        /// Gets the name of the icon.
        /// </summary>
        /// <value>The name of the icon.</value>
        public override string IconName
        {
            get
            {
                return "list_abdominal_grey";
            }
        }

        /// <summary>
        /// Gets the name of the back image.
        /// </summary>
        /// <value>The name of the back image.</value>   
        public override string BackImageName
        {
            get
            {
                return "list_back_land_2";
            }
        }

        #region implemented abstract members of YesNoViewModel
        /// <summary>
        /// Saves to.
        /// </summary>
        /// <param name="record">Record.</param>
        public override void SaveTo(WizardRecord record)
        {
            (record as PregnantRecord).AbdominalPain = this.Answer;
        }

        /// <summary>
        /// Loads from.
        /// </summary>
        /// <param name="record">Record.</param>
        public override void LoadFrom(WizardRecord record)
        {
            this.Answer = (record as PregnantRecord).AbdominalPain;
        }
        #endregion
    }
}
