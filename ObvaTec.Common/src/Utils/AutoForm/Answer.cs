using Cirrious.CrossCore.UI;
using System;
using System.Collections.Generic;

namespace ObvaTec.Common.Utils.AutoForm
{
	public class Answer
	{
		public Answer()
		{
			AnswerLists = new List<string> ();
			IncludeComment = false;
			Note = string.Empty;
			FieldsToDoVisible = new string[]{ };
		}

		public string InternalName { get; set; }

		public string Name { get; set; }

		public string GroupName { get; set; }

		public List<string> AnswerLists { get; set; }

		/// <summary>
		/// Invoked with the form model and a value.
		/// </summary>
		public Action<IAutoFormModel, object> SetPropertyAction { get; set; }

		public Boolean IncludeComment { get; set; }

		public string CommenCommentVariableName { get; set; }

		public Boolean CanBeVisibiltyChecking { get; set; }

		public string Note { get; set; }

		public Boolean MultiSelect { get; set; }

		public MvxColor GroupColor { get; set; }

		public Boolean AllowUnSelect { get; set; }

		public string[] FieldsToDoVisible { get; set; }
	}
}
