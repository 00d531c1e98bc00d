/*
 * A wizard step for a single yes/no question. Answer is the one source of truth, and YesChecked
 * and NoChecked are two-way toggles kept in step with it. The step is done once an answer exists.
 * DeviceDataType serves as both the key into the record's YesNoQuestions and the Type of the
 * emitted device data. OptionSelected fires when either toggle is switched on. CommandPressNext
 * swaps the yes/no buttons for a Next button until Reset.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;
using Cirrious.MvvmCross.ViewModels;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
	public class YesNoViewModel : BaseStepViewModel
	{
		public event EventHandler OptionSelected;

		private bool? _answer;
		private bool _displayNext;
		private bool _displayYesNo;
		private bool _yesChecked;
		private bool _noChecked;
		private string _question;

		/// <summary>
		/// Has no change notification, so it must be set before LoadFrom, SaveTo or GetDeviceData
		/// run.
		/// </summary>
		private string _deviceDataType;

		public YesNoViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
			: base(reachability, careSamlLoginFactory, appSettings)
		{
			DisplayYesNo = true;
			DisplayNext = false;
		}

		public override void Reset()
		{
			Answer = null;
			DisplayYesNo = true;
			// Restores the button layout that CommandPressNext changed.
			DisplayNext = false;
			YesChecked = false;
			NoChecked = false;
			// Setting Answer to null already cleared both toggles; these assignments only raise
			// their notifications.
			base.Reset();
		}

		public bool? Answer
		{
			get { return _answer; }
			set
			{
				_answer = value;
				// Writes the backing fields directly to avoid the toggle setters, which would set
				// Answer again and raise OptionSelected.
				_yesChecked = value == true;
				_noChecked = value == false;
				RaisePropertyChanged(() => Answer);
				RaisePropertyChanged(() => YesChecked);
				RaisePropertyChanged(() => NoChecked);
				RaisePropertyChanged(() => IsDone);
				// Runs on every answer change, so ContainerView must already be assigned.
				ContainerView.RedrawProgress();
			}
		}

		public override bool IsDone
		{
			get { return _answer.HasValue; }
		}

		public bool DisplayNext
		{
			get { return _displayNext; }
			set
			{
				_displayNext = value;
				RaisePropertyChanged(() => DisplayNext);
			}
		}

		public bool DisplayYesNo
		{
			get { return _displayYesNo; }
			set
			{
				_displayYesNo = value;
				RaisePropertyChanged(() => DisplayYesNo);
			}
		}

		public bool YesChecked
		{
			get { return _yesChecked; }
			set
			{
				_yesChecked = value;
				RaisePropertyChanged(() => YesChecked);
				// Setting the toggle to false alone leaves Answer unchanged; only switching on
				// changes the answer. Setting true sets Answer, which clears _noChecked. NoChecked
				// = false then only notifies, because its value is false, and OptionSelected fires
				// once.
				if (value)
				{
					Answer = true;
					NoChecked = false;
					RaiseOptionSelected();
				}
			}
		}

		public bool NoChecked
		{
			get { return _noChecked; }
			set
			{
				_noChecked = value;
				RaisePropertyChanged(() => NoChecked);
				if (value)
				{
					Answer = false;
					YesChecked = false;
					RaiseOptionSelected();
				}
			}
		}

		public string Question
		{
			get { return _question; }
			set
			{
				_question = value;
				RaisePropertyChanged(() => Question);
			}
		}

		public string DeviceDataType
		{
			get { return _deviceDataType; }
			set { _deviceDataType = value; }
		}

		public override string BackImageName
		{
			get { return "list_back_land_2"; }
		}

		public override void LoadFrom(WizardRecord record)
		{
			// Leaves Answer unchanged when the record has no entry for this question.
			if (record.YesNoQuestions.ContainsKey(DeviceDataType))
			{
				Answer = record.YesNoQuestions[DeviceDataType];
			}
		}

		public override void SaveTo(WizardRecord record)
		{
			if (Answer.HasValue)
			{
				record.YesNoQuestions.Add(DeviceDataType, Answer.Value);
			}
			else
			{
				// An unanswered question is stored as false, so the record cannot tell it apart
				// from a No answer.
				record.YesNoQuestions.Add(DeviceDataType, false);
			}
		}

		public override void RetrieveDeviceData(List<DeviceData> deviceDatas)
		{
			if (Answer.HasValue)
			{
				deviceDatas.Add(GetDeviceData());
			}
		}

		protected DeviceData GetDeviceData()
		{
			return new DeviceData()
				{
					Value = Convert.ToDouble(Answer.Value),
					MeasurementDate = DateTime.Now,
					Device = "Unavailable",
					GroupId = null,
					RawUnit = "boolean",
					RawValue = Convert.ToDouble(Answer.Value),
					RemoteId = null,
					Type = DeviceDataType,
					Unit = "boolean",
					Comment = string.Empty,
					FormTargetUserId = FormTargetUserId
				};
		}

		private void RaiseOptionSelected()
		{
			// Copies the delegate first so an unsubscribe between the null check and the call
			// cannot leave it null.
			var handler = OptionSelected;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		public IMvxCommand CommandPressNext
		{
			get
			{
				return new MvxCommand(() =>
					{
						DisplayYesNo = false;
						DisplayNext = true;
					});
			}
		}
	}
}
