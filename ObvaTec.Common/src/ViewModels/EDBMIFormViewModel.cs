/*
 * BMI entry form. Init loads the user's baseline height and weight. CommandSave validates the
 * attributed properties, disables the controls and posts a BMIData record through the sync
 * service. CommandNew re-enables the controls for another entry.
 */
using System.Linq;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Utils.Validation;
using Newtonsoft.Json;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.ViewModels
{
	public class EDBMIFormViewModel : BaseViewModel
	{
		private readonly IEventRepository _eventRepository;
		private readonly ISyncDataService _syncDataService;

		private string _currentUserId = null;

		/// <summary>
		/// These attributes are read by ValidationService in DoSubmit; the first failing result
		/// becomes ValidationMessage.
		/// </summary>
		[ValidationAttributeGreater("Weight", 300, false, true)]
		[ValidationAttributeLess("Weight", 0, true, true)]
		public float Weight { 
			get { return _weight;}
			set { _weight = value; RaisePropertyChanged (() => Weight); }
		}
		private float _weight;

		[ValidationAttributeGreater("Height", 300, false, true)]
		[ValidationAttributeLess("Height", 1, true, true)]
		public float Height { 
			get { return _height;}
			set { _height = value; RaisePropertyChanged (() => Height); }
		}
		private float _height;

		public string Comment { get; set; }
		private bool _enabledControls;
		public bool EnabledControls { 
			get { return _enabledControls;}
			set { _enabledControls = value; RaisePropertyChanged (() => EnabledControls); }
		}

		public string FormName { get { return "BMI".Local(); } }
		public override string Title { get { return FormName; } }

		public EDBMIFormViewModel(
			IMvxReachability reachability,
			ICareSamlLoginFactory careSamlLoginFactory,
			IAppSettings appSettings,
			IEventRepository eventRepository,
			ISyncDataService syncDataService) :
			base(reachability, careSamlLoginFactory, appSettings)
		{
			_eventRepository = eventRepository;
			_syncDataService = syncDataService;

			EnabledControls = true;
		}

		public void Init(string userId)
		{
			_currentUserId = userId;
			// The default of 1 survives only when there is no user id or no baseline. A baseline
			// value that fails TryParse sets the result to 0.
			float height = 1;
			float weight = 1;

			if (_currentUserId != null) {
				// int.Parse throws if the user id is not numeric.
				UserBaseline userBaseline = _eventRepository.GetUserBaseLine (int.Parse (_currentUserId));
				if (userBaseline != null) {
					float.TryParse (userBaseline.Height, out height);
					float.TryParse (userBaseline.Weight, out weight);
				}
			}
			// Assigned through the properties so bound views receive change notifications.
			Height = height;
			Weight = weight;
		}

		public MvxCommand CommandSave
		{
			get
			{
				return new MvxCommand (() => { DoSubmit(); });
			}
		}

		public MvxCommand CommandNew
		{
			get
			{
				return new MvxCommand (() => { EnabledControls = true; });
			}
		}
			
		private void DoSubmit()
		{
			// Cleared first so a message from an earlier attempt does not remain after a valid
			// submit.
			ValidationMessage = string.Empty;

			var validationService = new ValidationService ();
			var validResults = validationService.Validate (this);
			if (validResults.Count == 0) 
			{
				// Controls stay disabled after posting until CommandNew turns them back on.
				EnabledControls = false;

				BMIData data = new BMIData{ Height = _height, Weight = _weight, Comment =  Comment };

				// Admins submit for the user passed to Init; other users always submit for their
				// own settings user id.
				if (AppSettings.IsAdmin) {
					data.User = _currentUserId;
				}
				else{
					data.User = AppSettings.UserId.ToString ();
				}
			 _syncDataService.PostBMIData(data, PostCallBack);
			}
			else 
			{
				// Only the first of several failures is shown.
				ValidationMessage = validResults.First ().ToString();
			}
		}
	}
}
