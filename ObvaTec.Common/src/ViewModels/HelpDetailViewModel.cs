/*
 * Shows one help document. Init asks the help service for the text and title key of the requested
 * module, and FormName localises that key.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels
{
    public class HelpDetailViewModel : BaseViewModel
    {
        private IHelpService _helpService;
        private string _formAndName;
        private string _documentText;
        public HelpDetailViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, IMvxFileStore fileStore)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            // Taken from the MvvmCross singleton registry instead of being passed to the
            // constructor.
            _helpService = Mvx.GetSingleton<IHelpService>();
        }

        /// <summary>
        /// Call this before binding. DocumentText raises a change notification, but the title key
        /// is stored without one, so FormName gives the right title only when read after Init.
        /// </summary>
        public void Init(HelpModuleType helpElementModule)
        {
            DocumentText = _helpService.GetHelpModule(helpElementModule);
            _formAndName = _helpService.GetTitle(helpElementModule);
        }

        public string FormName
        {
            get
            {
                return _formAndName.Local();
            }
        }

        public string DocumentText
        {
            get { return _documentText; }
            set
            {
                _documentText = value;
                RaisePropertyChanged(() => DocumentText);
            }
        }
    }
}
