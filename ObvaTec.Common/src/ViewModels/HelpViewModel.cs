/*
 * Backs a help screen. The constructor copies the help modules from the IHelpService singleton
 * into HelpList, and FormName supplies the localized title. Selecting a module navigates to
 * HelpDetailViewModel, passing that module's type.
 */
namespace ObvaTec.Common.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Model;
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Saml;

    public class HelpViewModel : BaseViewModel
    {
		List<HelpModule> _helpList;
        public HelpViewModel (Cirrious.MvvmCross.Plugins.Network.Reachability.IMvxReachability reachability
			, ICareSamlLoginFactory careSamlLoginFactory
			, IAppSettings appSettings): base(reachability, careSamlLoginFactory, appSettings) 
		{
			var helpService = Cirrious.CrossCore.Mvx.GetSingleton<IHelpService> ();

			// Assigning through the property setter raises a change notification even while the
			// object is still being constructed.
			HelpList = helpService.HelpModules;
		}

		public string FormName
		{
			get {
                return LanguageExtensions.Local("Help");
			}
		}
			
		public List<HelpModule> HelpList {
			get {
				return _helpList;
			}
			set {
				_helpList = value;

				RaisePropertyChanged (() => HelpList);
			}
		}

		public ICommand CommandItemSelected
		{
			// Each read of this property builds a new command. The anonymous object's property
			// name becomes the name of the navigation parameter that HelpDetailViewModel receives.
			get { return new MvxCommand<HelpModule>(helpElement => { 
					ShowViewModel<HelpDetailViewModel>(new { helpElementModule = helpElement.HelpModuleType }); 
				});
			}        
		}
    }
}
