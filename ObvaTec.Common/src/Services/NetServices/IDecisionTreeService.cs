/*
 * Downloads decision-tree text from a URL into an OK or error callback, and parses that JSON text
 * into a TreeList.
 */
using System;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.DecisionTrees;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IDecisionTreeService
    {
        void GetDecisionTree(string url, Action<string> callbackOK, Action<string> callbackError);

        TreeList DeserializeDecisionTreeList(string jsonTreeList, Action<string> callbackError);
    }
}
