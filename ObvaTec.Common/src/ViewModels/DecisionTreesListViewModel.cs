/*
 * Loads and lists decision trees for selection. On resume, CommandOnResume parses the tree text
 * cached in app settings, or fetches it through the sync service when that cache is empty. Either
 * path deserializes through the decision tree service and stores the trees in the shared
 * DecisionTreeDataStore before raising TreeList. TreeList reads back from that store and hides
 * draft trees unless settings allow them. Choosing a tree opens DecisionTreeMainElementViewModel
 * with the tree's name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using Newtonsoft.Json;
using ObvaTec.Common.Services;
using ObvaTec.Common.Model;
using ObvaTec.Core.Services.DecisionTree;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Model.DecisionTrees;
using ObvaTec.Common.Services.Saml;
using Cirrious.CrossCore;

namespace ObvaTec.Common.ViewModels
{
	public class DecisionTreesListViewModel: BaseViewModel
	{
		/// <summary>
		/// TreeList reads only from this store, so the view shows whatever list was last assigned
		/// to it.
		/// </summary>
		private DecisionTreeDataStore db = null;

		private IAppSettings _appSettings = null;

		private IMvxFileStore _fileService;
		private readonly ISyncDataService _syncDataService;
		private readonly IDecisionTreeService _decisionTreeService;

		public DecisionTreesListViewModel(IMvxReachability reachability,
			ICareSamlLoginFactory careSamlLoginFactory,
			IAppSettings appSettings,
			IMvxFileStore fileService,
			ISyncDataService syncDataService
		) : 
			base(reachability, careSamlLoginFactory, appSettings)
		{
			_appSettings = appSettings;
			_fileService = fileService;
			_syncDataService = syncDataService;

			_decisionTreeService = Mvx.Resolve<IDecisionTreeService>();

			db = DecisionTreeDataStore.GetInstance();
		}

		public override string Title
		{
			get
			{
				return "decision_tree".Local();
			}
		}

		public override IMvxCommand CommandOnResume
		{
			get
			{
				return new MvxCommand(() =>
				{
					// A non-empty cached string skips the network; only a null or empty one
					// triggers a fetch.
					var stringdt = _appSettings.TreesXml;
					if (stringdt == null || stringdt.Length == 0)
					{
						RefreshDecissionTree();
					}
					else
					{

						Mvx.Trace("result-end");

						var tree = new List<Tree>();

						// Parse errors are reported through the callback, which marshals the error
						// dialog onto the main thread.
						var result = _decisionTreeService.DeserializeDecisionTreeList(stringdt, callbackError => {
							InvokeOnMainThread(() => {
								_errorInteraction.Raise("parsing_error_json_title".Local(), callbackError, null);
							});
						});

						tree = result.trees;
						db.TreeList = tree;

						RaisePropertyChanged(() => TreeList);
					}
				});
			}
		}
			

		/// <summary>
		/// Raises IsLoading before the request and clears it in both callbacks. Empty text or a
		/// service error raises an error whose action closes this view model.
		/// </summary>
		private void RefreshDecissionTree()
		{
			IsLoading = true;
			RaisePropertyChanged(() => IsLoading);

			_syncDataService.GetDecisionTree(list => {
				IsLoading = false;
				RaisePropertyChanged(() => IsLoading);
				Mvx.Trace("result-end");

				var tree = new List<Tree>();

				if (!string.IsNullOrEmpty(list))
				{
					// The text is cached before parsing, so the next CommandOnResume takes the
					// local branch.
					_appSettings.TreesXml = list;

					var result = _decisionTreeService.DeserializeDecisionTreeList(list, callbackError => {
						InvokeOnMainThread(() => {
							_errorInteraction.Raise("parsing_error_json_title".Local(), callbackError, null);
						});
					});

					tree = result.trees;
					db.TreeList = tree;

					RaisePropertyChanged(() => TreeList);
				}
				else
				{
					RaiseError("", "fetch_trees_error".Local(), () => Close(this));
				}
			}, error => {
				IsLoading = false;
				RaisePropertyChanged(() => IsLoading);
				RaiseError(error, "fetch_trees_error".Local(), () => Close(this));
			});
		}

		public bool IsLoading { get; set; }

		/// <summary>
		/// Returns null when the store has no list. Otherwise it returns all trees if drafts are
		/// allowed, or a new filtered list; with three trees and one draft, two are returned.
		/// </summary>
		public List<Tree> TreeList
		{
			get 
			{
				
				if (db.TreeList != null)
					if(_appSettings.AllowDraftDecissionTree)
						return db.TreeList;
					else
						return db.TreeList.Where(x => x.draft == false).ToList();

				return null;
			}
		}

		private MvxCommand<Tree> _itemSelectedCommand;

		public ICommand ItemSelectedCommand
		{
			get
			{
				// Created once and reused, so bindings keep one command instance.
				_itemSelectedCommand = _itemSelectedCommand ?? new MvxCommand<Tree>(DoSelectItem);
				return _itemSelectedCommand;
			}
		}

		private void DoSelectItem(Tree tree)
		{
			// A null selection does nothing; otherwise only the tree's name is passed on, as the
			// treeName parameter.
			if (tree != null)
			{
				ShowViewModel<DecisionTreeMainElementViewModel>(new { treeName = tree.name });
			}
		}
			
		private MvxCommand _goBackCommand;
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
			
		/// <summary>
		/// Always refetches, even when cached text exists, and overwrites the cache on success.
		/// </summary>
		public ICommand ForceReloadCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					RefreshDecissionTree();
				});
			}
		}
			
		public IMvxCommand CommandDeleteOldTemp
		{
			get
			{
				return new MvxCommand<string[]>((folders) =>
				{
					foreach(var folder in folders)
					{
						// The true argument deletes each folder together with its contents.
						_fileService.DeleteFolder(folder,true);
					}
				});
			}
		}
			
	}
}
