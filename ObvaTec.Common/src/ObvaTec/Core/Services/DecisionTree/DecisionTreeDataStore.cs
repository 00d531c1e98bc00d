/*
 * Holds a shared tree list reached through GetInstance; TreeList is set from outside, and both
 * lookups accept it being null.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Model.DecisionTrees;
using ObvaTec.Common.Services.DecisionTree;

namespace ObvaTec.Core.Services.DecisionTree
{
    public class DecisionTreeDataStore : IDecisionTreeDataStoreService
    {
        private static readonly DecisionTreeDataStore _instance = new DecisionTreeDataStore();

        public static DecisionTreeDataStore GetInstance()
        {
            return _instance;
        }

        public List<Tree> TreeList { get; set; }

        public List<string> GetTreeNamesList()
        {
            // Empty list while TreeList is null; one name per tree, duplicates kept.
            return TreeList == null ? new List<string>() : TreeList.Select(t => t.name).ToList();
        }

        public Tree GetTreeWithName(string name)
        {
            // First tree with an exactly equal name; null when none matches or TreeList is null.
            return TreeList?.FirstOrDefault(t => t.name == name);
        }
    }
}
