/*
 * Shows a fixed list of topic names. When one is picked, it opens DecisionTreeListDetailViewModel
 * and passes that name as strItem.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Core.Services.DecisionTree;

namespace ObvaTec.Common.ViewModels
{
	public class DecisionTreeListViewModel : BaseViewModel
	{
		MvxCommand<string> _itemSelectedCommand;
		MvxCommand _goBackCommand;

		/// <summary>
		/// Must stay identical to DecisionTreeListDetailViewModel._causeList, because the detail
		/// screen finds its text by comparing the selected name against that list.
		/// </summary>
		List<string> _causeList = new List<string>() {
			"Alkohol - vær opmærksom på",
			"Alkohol - hjælp at hente",
			"Blodsukkertal",
			"Fødder - fodsår",
			"Fødder - daglig hygiejne",
			"Kontrol af sygdommen",
			"Kost – gode råd",
			"Kost – hjælp at hente",
			"Motion – gode råd",
			"Motion – hjælp at hente",
			"Risikofaktorer",
			"Risikogrupper",
			"Rygning – vær opmærksom på",
			"Rygning – hjælp at hente",
			"Symptomer på type 2-diabetes"
		};

		public DecisionTreeListViewModel (IMvxReachability reachability,
			ICareSamlLoginFactory careSamlLoginFactory,
		  IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
		{
		}

		public List<string> CauseList{
			get{ 
				return _causeList;
			}

			// Replacing the list notifies bindings. Changing items in place does not, since
			// List<T> raises no change events.
			set{
				_causeList = value;
				RaisePropertyChanged (() => CauseList);
			}
		}

		public ICommand ItemSelectedCommand
		{
			get
			{
				// Commands are built on first access and then reused.
				_itemSelectedCommand = _itemSelectedCommand ?? new MvxCommand<string>(DoSelectItem);
				return _itemSelectedCommand;
			}
		}

		private void DoSelectItem(string str)
		{
			// MvvmCross matches the anonymous object's strItem property by name to the Init
			// parameter of the detail view model.
			ShowViewModel<DecisionTreeListDetailViewModel>(new { strItem = str });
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
