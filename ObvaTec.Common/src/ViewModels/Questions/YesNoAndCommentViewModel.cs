/*
 * Extends the yes/no step with a free-text comment. The comment is saved with the record and
 * attached to the emitted device data, and only when an answer exists.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.Questions
{
	public class YesNoAndCommentViewModel : YesNoViewModel
	{
		private string _comment;

		public YesNoAndCommentViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
			: base (reachability, careSamlLoginFactory, appSettings)
		{
			_comment = string.Empty;
		}

		public string Comment
		{
			get{ return _comment; }
			set
			{
				_comment = value;
				RaisePropertyChanged(() => Comment);
			}
		}

		public override void Reset()
		{
			Comment = string.Empty;
			base.Reset();
		}

		/// <summary>
		/// Writes the comment first, then lets the base class store the answer.
		/// </summary>
		public override void SaveTo(WizardRecord record)
		{
			(record as COPDRecord).Comment = Comment;

			base.SaveTo(record);
		}

		public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
		{
			if (!Answer.HasValue)
			{
				return;
			}
			// GetDeviceData sets an empty comment, so it is overwritten here with the user's text.
			var temp = GetDeviceData();
			temp.Comment = Comment;
			deviceDatas.Add(temp);
		}
	}
}
