/*
 * Builds one Answer per property of the view model's AutoFormModel that carries an
 * AutoFormAttribute, copying the attribute's settings into it. Each Answer also gets a delegate
 * that writes a value back into that property. ElementList is a plain pair of name and value
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.ViewModels;

namespace ObvaTec.Common.Utils.AutoForm
{
    public class AutoFormService
    {
        private BaseFormViewModel _baseFormViewModel;

        public AutoFormService(BaseFormViewModel baseFormViewModel)
        {
            _baseFormViewModel = baseFormViewModel;
        }

        public List<Answer> ReadAnswers()
        {
            var answers = new List<Answer>();

            // AutoFormModel is read on each call, so a model swapped in later is picked up on the
            // next call.
            foreach (var property in _baseFormViewModel.AutoFormModel.GetType()
                                                .GetRuntimeProperties()
                                                .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any()).ToList())
            {
                answers.Add(ReadAnswer(property));               
            }
            return answers;
        }

        private Answer ReadAnswer(PropertyInfo property)
        {
            var attribute = (AutoFormAttribute)property.GetCustomAttribute(typeof(AutoFormAttribute));
            return new Answer()
            {
                Name = attribute.AnswerName,
                InternalName = attribute.InternalName,
                GroupName = attribute.GroupName,
                AnswerLists = attribute.AnswerList.ToList(),
                IncludeComment = attribute.IncludeComment,
                CanBeVisibiltyChecking = attribute.CanBeVisibiltyChecking,
                Note = attribute.IncludingNote,
                MultiSelect = attribute.MultiSelect,
                GroupColor = new MvxColor(attribute.RedGroupColor, attribute.GreenGroupColor, attribute.BlueGroupColor, 255),
                CommenCommentVariableName = attribute.CommentVariableName,
                AllowUnSelect = attribute.AllowUnSelect,
                FieldsToDoVisible = attribute.FieldsToDoVisible,
                SetPropertyAction = new Action<IAutoFormModel, object>((formModel, value) =>
                {
                    property.SetValue(formModel, value);
                })
                
            };
        }
    }

    public class ElementList
    {
        public string NameList { get; set; }
        public string ValueList { get; set; }
    }
    
}
