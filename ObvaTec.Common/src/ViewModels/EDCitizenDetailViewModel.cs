/*
 * Shows one citizen's stored baseline record. Init takes the citizen id as text, parses it, and
 * reads that citizen's UserBaseline from the event repository into the bound property.
 */
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public class EDCitizenDetailViewModel : BaseViewModel
    {
        string _currentUserId;
        readonly IEventRepository _dbManager;
        UserBaseline _userBaseLine;

        public EDCitizenDetailViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, IEventRepository dbManager)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _dbManager = dbManager;
        }

        /// <summary>
        /// Must run before UserBaseLine is read. A non-numeric id makes int.Parse throw
        /// FormatException, and the field is set without a change notification.
        /// </summary>
        public void Init(string currentUserId)
        {
            _currentUserId = currentUserId;
            _userBaseLine = _dbManager.GetUserBaseLine(int.Parse(_currentUserId));
        }

        public string FormName { get { return ""; } }
        public override string Title { get { return FormName; } }

        public UserBaseline UserBaseLine
        {
            get { return _userBaseLine; }
            set
            {
                _userBaseLine = value;
                RaisePropertyChanged(() => UserBaseLine);
            }
        }
    }
}
