/*
 * Abstract base for the steps held by a BaseMeasureViewModel container. It defines what each step
 * must supply: completion, loading from and saving to a WizardRecord, and adding its device data
 * to a list. It also tracks selection, derives icon and image names from it, and computes whether
 * the neighbouring steps in the container's Steps list are done. IsVisible drives selection, and
 * subclasses extend it to react to visibility.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels.Questions
{
	public abstract class BaseStepViewModel : BaseViewModel, IVisibleAware
	{
		private bool _isSelected;
		private BaseMeasureViewModel _containerView;
		private bool _isStandAlone;

		/// <summary>
		/// Completion flag that the container and the neighbour checks read.
		/// </summary>
		public abstract bool IsDone { get; }
		public abstract void LoadFrom(WizardRecord record);
		public abstract void SaveTo(WizardRecord record);
		public abstract void RetrieveDeviceData(List<DeviceData> deviceDatas);

		public abstract string BackImageName { get; }

		protected BaseStepViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings) : base(reachability, careSamlLoginFactory, appSettings)
		{
		}

		public bool IsStandAlone
		{
			get { return _isStandAlone; }
			set
			{
				_isStandAlone = value;
				RaisePropertyChanged(() => IsStandAlone);
			}
		}
		/// <summary>
		/// Must be set before IsPrevDone or IsNextDone is read, since both dereference it.
		/// </summary>
		public BaseMeasureViewModel ContainerView
		{
			get { return _containerView; }
			set
			{
				_containerView = value;
				RaisePropertyChanged(() => ContainerView);
			}
		}

		public bool IsSelected
		{
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // CurrentIconName and IsNotSelected are derived from IsSelected, so their changes
                // are raised too.
                RaisePropertyChanged(() => CurrentIconName);
                RaisePropertyChanged(() => IsNotSelected);
            }
        }
		public bool IsNotSelected => !_isSelected;
		public virtual bool IsPrevDone
		{
			get
			{
				// The first step gets -1 and returns false. A step missing from Steps gets -2,
				// which also returns false. A step at index 2 checks step 1 together with itself.
				int i = ContainerView.Steps.IndexOf(this) - 1;
				if (i < 0)
				{
					return false;
				}
				return ContainerView.Steps[i].IsDone && IsDone;
			}
		}
		public virtual bool IsNextDone
		{
			get
			{
				// The last step returns false. A step missing from Steps gets index 0 and checks
				// the first step.
				int i = ContainerView.Steps.IndexOf(this) + 1;
				if (i >= ContainerView.Steps.Count)
				{
					return false;
				}
				return ContainerView.Steps[i].IsDone && IsDone;
			}
		}

		public string FormTargetUserId { get; set; }

		public virtual void Reset()
		{
			// The base only announces IsDone; overrides clear their own state before calling it.
			RaisePropertyChanged(() => IsDone);
		}
		public virtual string Name { get; set; }

		public virtual string ShortName => Name;

		public virtual string IconName { get; set; }
		/// <summary>
		/// For example "list_blood_pressure_grey" becomes "list_blood_pressure_selected"; every
		/// "grey" in the name is replaced.
		/// </summary>
		public virtual string SelectedIconName => IconName.Replace("grey", "selected");
		public virtual string BackgroundSelected => "select_wizard_blue";

		public virtual string BackgroundNotSelected => "select_wizard_transparent";

		public virtual string CurrentIconName
		{
			get
			{
				if (!IsSelected)
				{
					return IconName;
				}
				return SelectedIconName;
			}
		}

		/// <summary>
		/// For example "list_back_land_1" becomes "list_back_port_1".
		/// </summary>
		public virtual string LandBackImageName => BackImageName.Replace("land", "port");

		public virtual void IsVisible(bool isVisible)
		{
			// Visibility and selection are kept equal; overrides call this before doing their own
			// work.
			IsSelected = isVisible;
		}
	}
}
