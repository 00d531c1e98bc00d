/*
 * Acts as the start screen for one decision tree, named by the treeName navigation parameter that
 * Init stores. The name doubles as the screen title. It is passed on when the user opens the
 * detail (akut) view or the info view. CommandStart looks the tree up to decide whether the info
 * button is shown, and the back command closes the screen.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Core.Services.DecisionTree;

namespace ObvaTec.Common.ViewModels
{
    public class DecisionTreeMainElementViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by Init; every navigation and the lookup in CommandStart use it.
        /// </summary>
        private string _treeName;
        private bool _infoButtonVisibility;
        private MvxCommand _goAkutCommand;
        private MvxCommand _goInfoCommand;
        private MvxCommand _goBackCommand;

        public DecisionTreeMainElementViewModel(
            IMvxReachability reachability,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings) :
            base(reachability, careSamlLoginFactory, appSettings)
        {
        }

        public void Init(string treeName)
        {
            _treeName = treeName;
        }

        public ICommand GoAkutCommand
        {
            get
            {
                // Built on first read and reused after that; GoInfoCommand and GoBackCommand
                // follow the same pattern.
                _goAkutCommand = _goAkutCommand ?? new MvxCommand(DoGoAkut);
                return _goAkutCommand;
            }
        }

        /// <summary>
        /// The title is the tree name itself, so it stays null until Init has run.
        /// </summary>
        public override string Title => TreeName;

        public string TreeName => _treeName;

        public bool InfoButtonVisibility
        {
            get { return _infoButtonVisibility; }
            set
            {
                _infoButtonVisibility = value;
                RaisePropertyChanged(() => InfoButtonVisibility);
            }
        }

        void DoGoAkut()
        {
            // Passes the name under the key treeName so the detail view model receives it as its
            // navigation parameter.
            ShowViewModel<DecisionTreeDetailViewModel>(new
            {
                treeName = _treeName
            }
            );
        }
        /// <summary>
        /// When no tree matches the name, InfoButtonVisibility keeps its current value, which is
        /// false until it is first set.
        /// </summary>
        public IMvxCommand CommandStart => new MvxCommand(() =>
        {
            var tree = DecisionTreeDataStore.GetInstance().GetTreeWithName(_treeName);
            if (tree != null)
            {
                // The info button shows only when the tree's library has a non-empty zip value;
                // null or "" hides it.
                if (string.IsNullOrEmpty(tree.library.zip))
                    InfoButtonVisibility = false;
                else
                    InfoButtonVisibility = true;
            }
        });

        public ICommand GoInfoCommand
        {
            get
            {
                _goInfoCommand = _goInfoCommand ?? new MvxCommand(DoGoInfo);
                return _goInfoCommand;
            }
        }

        void DoGoInfo()
        {
            ShowViewModel<DecisionTreeInfoViewModel>(new
            {
                treeName = _treeName
            }
            );
        }

        public ICommand GoBackCommand
        {
            get
            {
                _goBackCommand = _goBackCommand ?? new MvxCommand(GoToBackCommand);
                return _goBackCommand;
            }
        }

        private void GoToBackCommand()
        {
            Close(this);
        }
    }
}
