/*
 * Shows the information page for one decision tree. Init is given the tree name as the navigation
 * parameter, looks that tree up in the shared decision-tree store and publishes it through
 * CurrentTree for binding. The back command closes the view model.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model.DecisionTrees;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Core.Services.DecisionTree;

namespace ObvaTec.Common.ViewModels
{
    public class DecisionTreeInfoViewModel : BaseViewModel
    {
        Tree _currentTree;
        private DecisionTreeDataStore db;
        private MvxCommand _goBackCommand;

        public DecisionTreeInfoViewModel(
            IMvxReachability reachability,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings) :
            base(reachability, careSamlLoginFactory, appSettings)
        {
            // Uses the store's shared instance, the same one the main tree screen reads from.
            db = DecisionTreeDataStore.GetInstance();
        }

        public void Init(string treeName)
        {
            // treeName arrives from the navigation object built in
            // DecisionTreeMainElementViewModel.DoGoInfo, whose property name matches this
            // parameter.
            CurrentTree = db.GetTreeWithName(treeName);
        }

        public Tree CurrentTree
        {
            get { return _currentTree; }
            set
            {
                _currentTree = value;
                RaisePropertyChanged(() => CurrentTree);
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                // Builds the command on first read and then returns the cached instance.
                _goBackCommand = _goBackCommand ?? new MvxCommand(DoBackAction);
                return _goBackCommand;
            }
        }
        void DoBackAction()
        {
            Close(this);
        }

    }
}
