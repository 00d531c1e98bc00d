using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Services;

namespace ObvaTec.Common.Utils.AutoForm
{
    public class AutoFormAttribute : Attribute
    {
        /// <summary>
        /// Starts empty; both constructors replace it with Yes/No.
        /// </summary>
        string[] _answerList = new string[0];
        /// <summary>
        /// InternalName defaults to the answer name here, and the other overload sets it
        /// separately. Named arguments in an attribute usage are applied after the constructor, so
        /// an AnswerList given there replaces the Yes/No default.
        /// </summary>
        public AutoFormAttribute(string answerName)
        {
            AnswerName = answerName;
            InternalName = answerName;
			AnswerList = new string[] {"Yes","No"};
            IncludeComment = false;
            MultiSelect = false;
            IncludingNote = string.Empty;
            GroupName = string.Empty;
            AllowUnSelect = false;
            FieldsToDoVisible = new string[]{ };
        }

        public AutoFormAttribute(string answerName,string internalName)
        {
            AnswerName = answerName;
            InternalName = internalName;
			AnswerList = new string[] {"Yes","No"};
            IncludeComment = false;
            MultiSelect = false;
            IncludingNote = string.Empty;
            GroupName = string.Empty;
            AllowUnSelect = false;
            FieldsToDoVisible = new string[]{ };
        }

        public string[] AnswerList {
            get {
                return this._answerList;
            }
            set {
				// Every assignment rebuilds the array by calling Local on each item. For example,
				// setting {"Yes","No"} stores Local("Yes") and Local("No"). A null array throws in
				// the foreach.
				List<string> importLists = new List<string>();
				foreach (var item in value) {
					importLists.Add (item.Local());
				}
				this._answerList = importLists.ToArray ();
            }
        }

        public string AnswerName { get; set; }

        public string InternalName { get; set; }

		/// <summary>
		/// Unlike AnswerList, these values are stored exactly as given, with no Local call.
		/// </summary>
		public string[] AnswerResponseList { 
			get; 
			set; 
		} = new string[0];

        public string GroupName { get; set; }

        public Boolean IncludeComment { get; set; }

        public string CommentVariableName { get; set; }

        public Boolean VisibilyChecking { get; set; }

        public int CheckIndexVisibility { get; set; }

        public string[] FieldsToDoVisible { get; set; }

        public Boolean CanBeVisibiltyChecking { get; set; }

        public string IncludingNote { get; set; }

        public Boolean MultiSelect { get; set; }

        public string MultiSelectAnswer { get; set; }

        /// <summary>
        /// The group color is given as three separate integer channels, each 0 unless set.
        /// </summary>
        public int RedGroupColor { get; set; }

        public int BlueGroupColor { get; set; }

        public int GreenGroupColor { get; set; }

        public Boolean AllowUnSelect { get; set; }
    }

	public class AutoFormMultiAnswerAttribute : Attribute
	{
		/// <summary>
		/// UnSelectOption starts false and can only be changed by a named argument.
		/// </summary>
		public AutoFormMultiAnswerAttribute(string answerName,string multiSelectAnswerGroup)
		{
			AnswerName = answerName;
			MultiSelectAnswerGroup = multiSelectAnswerGroup;
			UnSelectOption = false;
		}

		public string AnswerName { get; set; }

		public string MultiSelectAnswerGroup { get; set; }

		public Boolean UnSelectOption { get; set; }
	}
}
