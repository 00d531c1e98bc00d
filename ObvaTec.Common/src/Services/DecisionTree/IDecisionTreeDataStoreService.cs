/*
 * Internal store of decision trees: the tree list can be assigned, tree names can be listed, and a
 * single tree can be fetched by its name.
 */
using System.Collections.Generic;
using ObvaTec.Common.Model.DecisionTrees;
using Cirrious.MvvmCross.Plugins.File;

namespace ObvaTec.Common.Services.DecisionTree
{
    internal interface IDecisionTreeDataStoreService
    {
        List<Tree> TreeList { get; set; }

        List<string> GetTreeNamesList();

        Tree GetTreeWithName(string name);
    }
}
