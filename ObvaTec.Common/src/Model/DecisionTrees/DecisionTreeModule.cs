/*
 * JSON model for decision trees, mapped through Newtonsoft attributes. A TreeList holds Trees, and
 * each Tree has a DecisionTree rooted at a Question. Each Question holds Answers, and each Answer
 * may lead to a further Question, so the tree nests through alternating questions and answers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObvaTec.Common.Model.DecisionTrees
{
    public class TreeList
    {
        [JsonProperty("trees")]
        public List<Tree> trees { get; set; }

    }
    
    public class Answer
    {
        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("color")]
        public string color { get; set; }

        [JsonProperty("question")]
        public Question question { get; set; }
    }

    public class Question
    {

        /// <summary>
        /// Backing field for the lazily created answers list.
        /// </summary>
        private List<Answer> _answers;

        [JsonProperty("text")]
        public string text { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("answers")]
        public List<Answer> answers
        {
            // Never returns null: a question whose JSON omitted answers gets an empty list on
            // first read, so callers can iterate without checks.
            get
            {
                if (_answers == null)
                    _answers = new List<Answer>();
                return _answers;
            }
            set
            {
                _answers = value;
            }
        }

        /// <summary>
        /// Unlike the other members, this property carries no JsonProperty attribute, and no shown
        /// code sets it.
        /// </summary>
        public Question parentQuestion { get; set; }
      
    }

    public class Library
    {

        [JsonProperty("zip")]
        public string zip { get; set; }

    }

   public  class DecisionTree
    {

        [JsonProperty("question")]
        public Question question { get; set; }
    }

    public class Tree
    {
        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("decisionTree")]
        public DecisionTree decisionTree { get; set; }

        [JsonProperty("library")]
        public Library library { get; set; }

        [JsonProperty("draft")]
        public bool draft { get; set; }

        [JsonProperty("icon")]
        public string icon { get; set; }
    }

}
