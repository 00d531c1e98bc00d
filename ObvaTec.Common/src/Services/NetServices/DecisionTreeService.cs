/*
 * Downloads decision-tree JSON and turns it into the TreeList model by hand with Newtonsoft's
 * JToken API. GetDecisionTree only fetches the raw text and hands it to a callback, and the caller
 * then passes that text to DeserializeDecisionTreeList. Deserialization walks downward: each tree
 * gets a DecisionTree whose question holds answers, and each answer holds a nested question.
 * ManualDeserializeQuestion and DeserializeAnswers therefore call each other until a question
 * token is missing or empty, so recursion depth follows the depth of the tree.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.DecisionTrees;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Utils;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Services.NetServices
{
    public class DecisionTreeService : ServiceBase, IDecisionTreeService
    {
        /// <summary>
        /// Reassigned on every GetDecisionTree call, so it holds only the client of the most recent
        /// request.
        /// </summary>
        private IRestClient _client;

        public void GetDecisionTree(string url, Action<string> callbackOK, Action<string> callbackError)
        {
            var request = BuildRequest("");
            _client = BuildClient(url);
            _client.ExecuteAsync(request, response =>
                {
                    // Only status 200 counts as success; any other code, including other 2xx
                    // codes, goes to callbackError with the raw body. When the response carries an
                    // exception, it is reported before callbackError runs.
                    if (response.StatusCode == 200)
                    {
                        callbackOK(response.Content);
                    }
                    else
                    {
                        if (response.ErrorException != null)
                        {
                            Mvx.GetSingleton<IInsightsService>().ReportError(response.ErrorException, AnalyticsEventNames.DECISSIONTREE, AnalyticsEventNames.DECISSIONTREE);
                        }
                        callbackError(response.Content);
                    }
                });
        }

        public TreeList DeserializeDecisionTreeList(string treeJsonString, Action<string> callbackError)
        {
            var lst = new TreeList { trees = new List<Tree>() };
            // Unparsable text, a missing or non-array "trees" token, or a required field missing
            // inside any tree all land in the catch. There the bad JSON is reported and passed to
            // callbackError, but the list is still returned, holding whatever trees were added
            // before the failure.
            try
            {
                var trees = (JArray)JObject.Parse(treeJsonString).SelectToken("trees");
                foreach (var jToken in trees)
                {
                    lst.trees.Add(DeserializeTree(jToken));
                }
            }
            catch (Exception e)
            {
                var dic = new Dictionary<string, string> { { AnalyticsEventNames.BADJSON, treeJsonString } };
                Mvx.GetSingleton<IInsightsService>().ReportError(e, dic);
                callbackError(treeJsonString);
            }
            return lst;
        }

        private Tree DeserializeTree(JToken jsonTree)
        {
            // name and draft are required: a missing token makes Value throw, which
            // DeserializeDecisionTreeList catches. draft arrives as an integer, and
            // Convert.ToBoolean maps 0 to false and any other value, such as 2, to true. zip
            // starts as an empty string, so a tree without a library object still has a Library
            // with a zip value.
            var tree = new Tree
            {
                name = jsonTree.SelectToken("name").Value<string>(),
                draft = Convert.ToBoolean(jsonTree.SelectToken("draft").Value<int>()),
                icon = NullableUtils.TryToString(NullableUtils.TrySelectToken(jsonTree, "icon")),
                library = new Library { zip = string.Empty }
            };

            var library = jsonTree.SelectToken("library");
            if (library != null)
            {
                tree.library.zip = NullableUtils.TryToString(NullableUtils.TrySelectToken(library, "zip"));
            }

            if (jsonTree.HasValues)
            {
                tree.decisionTree = DeserializeDecisionTree(jsonTree.SelectToken("decisionTree"));
            }

            return tree;
        }

        private Model.DecisionTrees.DecisionTree DeserializeDecisionTree(JToken decisionTreeJson)
        {
            var tree = new Model.DecisionTrees.DecisionTree();
            if (decisionTreeJson != null && decisionTreeJson.HasValues)
            {
                tree.question = ManualDeserializeQuestion(decisionTreeJson.SelectToken("question"));
            }
            return tree;
        }

        /// <summary>
        /// A null or empty token yields a Question with no fields set rather than null, so leaf
        /// answers still carry a Question object.
        /// </summary>
        private Question ManualDeserializeQuestion(JToken questionJson)
        {
            var question = new Question();
            if (questionJson != null && questionJson.HasValues)
            {
                question.text = questionJson.SelectToken("text").Value<string>();
                question.title = questionJson.SelectToken("title").Value<string>();
                question.answers = DeserializeAnswers(questionJson.SelectToken("answers"));
            }
            return question;
        }

        /// <summary>
        /// Builds one Answer per child of the token, and name and color are required on each. A
        /// null token yields an empty list, which ends that branch of the recursion.
        /// </summary>
        private List<Answer> DeserializeAnswers(JToken answersJson)
        {
            var answers = new List<Answer>();
            if (answersJson != null)
            {
                foreach (var jToken in answersJson)
                {
                    var a = new Answer();
                    a.name = jToken.SelectToken("name").Value<string>();
                    a.color = jToken.SelectToken("color").Value<string>();
                    a.question = ManualDeserializeQuestion(jToken.SelectToken("question"));
                    answers.Add(a);
                }
            }
            return answers;
        }
    }
}
