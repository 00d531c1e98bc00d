/*
 * A view model with no members of its own: the constructor hands reachability, the SAML login
 * factory and app settings straight to BaseViewModel, which supplies all its behaviour.
 */
namespace ObvaTec.Common.ViewModels.VideoMeeting
{
    using ObvaTec.Common.Services;
    using ObvaTec.Common.Services.Saml;
    using ObvaTec.Common.Services.VideoMeeting;
    using ObvaTec.Common.Services.VideoMeeting.Interfaces;
    using ObvaTec.Common.Utils;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Plugins.Network.Reachability;
    using Cirrious.CrossCore;
    
    
    /// <summary>
    /// Video view model.
    /// </summary>
    public class VideoViewModel : BaseViewModel
    {
        /// <summary>
        /// Stores nothing itself, so the three services are reachable only through whatever
        /// BaseViewModel keeps.
        /// </summary>
        public VideoViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
        }
    }
}
