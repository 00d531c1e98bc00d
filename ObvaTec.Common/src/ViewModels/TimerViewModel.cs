/*
 * View model for the timer screen. It adds nothing to BaseViewModel and only passes reachability,
 * the SAML login factory and app settings to the base constructor.
 */
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public class TimerViewModel : BaseViewModel
    {
        public TimerViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }
    }
}
