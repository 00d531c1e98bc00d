/*
 * Holds one nutrition screening for a target user, mapped to JSON through Newtonsoft attributes
 * and described to the form builder and validator through attributes on each answer property.
 * Every answer is a nullable int, so a question nobody has answered stays null instead of becoming
 * 0. Each answer marked IncludeComment has a matching free-text property ending in "Comment",
 * declared further down and carrying no form attribute of its own. The display color, saved flag,
 * messages and general comment travel in the same JSON object.
 */
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.Utils.Validation;
using Newtonsoft.Json;

namespace ObvaTec.Common.Model.EarlyDetection
{
    public class NutritionSchema : ISyncModel, ICSVTable,ITriageResult, IEarlyDetection, IAutoFormModel
    {
        /// <summary>
        /// JsonIgnore keeps the local key out of the payload, so it is neither written nor read
        /// from JSON and only local code sets it.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "for_user")]
        public string FormTargetUserId { get; set; }

        /// <summary>
        /// This answer uses ValidationAttributeCheckRequired, while the other answers in this class
        /// use ValidationAttributeRequired.
        /// </summary>
        [JsonProperty(PropertyName = "main_meals")]
        [AutoForm("HowManyMeals", GroupName = "MainMeals", IncludeComment = true, AnswerList = new string[] { "3OrMore", "2OrFewer" })]
        [ValidationAttributeCheckRequired("HowManyMeals", "")]
        public int? MainMeals { get; set; }

        [JsonProperty(PropertyName = "food1")]
        [AutoForm("HowManyBread", GroupName = "Food", IncludeComment = true, AnswerList = new string[] { "4SlicesOrMore", "Between2And4Slices", "2SlicesOrFewer" })]
        [ValidationAttributeRequired("HowManyBread", "")]
        public int? Food1 { get; set; }

        [JsonProperty(PropertyName = "food2")]
        [AutoForm("HowManyPotatos", GroupName = "Food", IncludeComment = true, AnswerList = new string[] { "MoreThan2", "2OrLess" })]
        [ValidationAttributeRequired("HowManyPotatos", "")]
        public int? Food2 { get; set; }

        /// <summary>
        /// The visibility settings here name "HowManyCheese", which is the form key on Drink2, so
        /// renaming that key would cut the link between the two questions.
        /// </summary>
        [JsonProperty(PropertyName = "drink1")]
        [AutoForm("HowManyMilk", GroupName = "Drink", IncludeComment = true, AnswerList = new string[] { "MoreThan1Glass", "1GlassOrLess" }, CheckIndexVisibility = 1, FieldsToDoVisible = new string[] { "HowManyCheese" }, VisibilyChecking = true)]
        [ValidationAttributeRequired("HowManyMilk", "")]
        public int? Drink1 { get; set; }

        /// <summary>
        /// CanBeVisibiltyChecking marks this question as the target that Drink1's FieldsToDoVisible
        /// refers to by its key.
        /// </summary>
        [JsonProperty(PropertyName = "drink2")]
        [AutoForm("HowManyCheese", GroupName = "Drink", IncludeComment = true, AnswerList = new string[] { "2PortionsSlicesOrMore", "LessThan2PortionsSlices" }, CanBeVisibiltyChecking = true)]
        [ValidationAttributeRequired("HowManyCheese", "")]
        public int? Drink2 { get; set; }

        /// <summary>
        /// Unlike every other answer in this class, this one gives its AutoForm no AnswerList.
        /// </summary>
        [JsonProperty(PropertyName = "appetite")]
        [AutoForm("UneatenFood", GroupName = "Appetite", IncludeComment = true)]
        [ValidationAttributeRequired("UneatenFood", "")]
        public int? Appetite { get; set; }
                
        [JsonProperty(PropertyName = "decrease_in_weight")]
        [AutoForm("WeightDecrease", GroupName = "WeightLoss", IncludeComment = true, AnswerList = new string[] { "Yes", "No", "DontKnow" })]
        [ValidationAttributeRequired("WeightDecrease", "")]
        public int? DecreaseWeight { get; set; }

        [JsonProperty(PropertyName = "problems_in_eating_sufficient")]
        [AutoForm("ProblemSufficient", GroupName = "WeightLoss", IncludeComment = true, AnswerList = new string[] { "Yes", "No", "DontKnow" })]
        [ValidationAttributeRequired("ProblemSufficient", "")]
        public int? EatingSufficient { get; set; }
        
        /// <summary>
        /// The JSON name is the answer's name with "_comment" appended; the same pattern holds for
        /// each comment property below.
        /// </summary>
        [JsonProperty(PropertyName = "main_meals_comment")]
        public string MainMealsComment { get; set; }

        [JsonProperty(PropertyName = "food1_comment")]
        public string Food1Comment { get; set; }

        [JsonProperty(PropertyName = "food2_comment")]
        public string Food2Comment { get; set; }

        [JsonProperty(PropertyName = "drink1_comment")]
        public string Drink1Comment { get; set; }

        [JsonProperty(PropertyName = "drink2_comment")]
        public string Drink2Comment { get; set; }

        [JsonProperty(PropertyName = "appetite_comment")]
        public string AppetiteComment { get; set; }
        
        [JsonProperty(PropertyName = "decrease_in_weight_comment")]
        public string DecreaseWeightComment { get; set; }

        [JsonProperty(PropertyName = "problems_in_eating_sufficient_comment")]
        public string EatingSufficientComment { get; set; }

        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }

        [JsonProperty(PropertyName = "saved")]
        public bool Saved { get; set; }

        [JsonProperty(PropertyName = "messages")]
        public string[] Messages { get; set; }

        /// <summary>
        /// Newtonsoft lets JsonIgnore win over JsonProperty, so "sync_date" is never serialized or
        /// read, and SyncDate only ever holds a value set locally.
        /// </summary>
        [JsonProperty(PropertyName = "sync_date")]
        [JsonIgnore]
        public System.DateTime? SyncDate { get; set; }

        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// A fixed name that is kept out of the JSON and that other code can read without
        /// reflection.
        /// </summary>
        [JsonIgnore]
        public string TypeName
        {
            get
            {
                return "NutritionSchema";
            }
        }

    }

}
