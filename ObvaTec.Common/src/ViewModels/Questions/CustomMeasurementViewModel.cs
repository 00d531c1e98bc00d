/*
 * Builds a wizard for a custom measurement chosen by id from the measurements stored in app
 * settings. Init creates the step view models through the custom measurement service, attaches
 * them to this container, loads them from the persisted COPD record and listens for their IsDone
 * changes. On submit, each step adds device data to one list, authentication runs, and the list is
 * posted through the sync service. Success or offline results go to OnSubmitResult, which resets
 * the wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.CustomMeasurements;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class CustomMeasurementViewModel : BaseMeasureViewModel
  {
    private readonly ICustomMeasurementService _customMeasurementService;
    /// <summary>
    /// Resolved from the container in the constructor; DoPost uses this instance, not the one
    /// passed to the base class.
    /// </summary>
    private readonly ISyncDataService _syncDataService;

    private string _name;

    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }

    public CustomMeasurementViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, ICOPDUploadService uploadService, ICOPDPersistence copdPersistence, ISyncDataService syncDataService) : base(reachability, careSamlLoginFactory, appSettings, uploadService, copdPersistence, syncDataService)
    {
      _customMeasurementService = Mvx.GetSingleton<ICustomMeasurementService>();
      _syncDataService = Mvx.Resolve<ISyncDataService>();
      // Subscribed to its own change events so that IsSubmittingOrAuthenticating can follow
      // IsSubmitting and IsAuthenticating.
      PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Errors found while deserializing the stored measurements are reported to the insights
    /// service as exceptions, and the first measurement whose Id matches is used.
    /// </summary>
    public void Init(string measurementId, string currentUserId)
    {
      FormTargetUserId = currentUserId;

      var customMeasurment = _customMeasurementService
        .DeserializeCustomMeasurements(AppSettings.CustomMeasurements, error =>
        {
          Mvx.GetSingleton<IInsightsService>().ReportError(new Exception(error));
        })
        .FirstOrDefault(x => x.Id == measurementId);

      var copdRecord = CopdPersistence.COPDRecord;
      Steps = _customMeasurementService.GetStepsViewModels(customMeasurment);

      // alter the view models so they behave correctly in this context
      foreach (var stepViewModel in Steps)
      {
        stepViewModel.FormTargetUserId = FormTargetUserId;
        stepViewModel.ContainerView = this;
        // Each step needs FormTargetUserId and ContainerView set, and its stored answer loaded
        // from the persisted record, before it is shown; ContainerView is what the steps'
        // IsPrevDone and IsNextDone read.
        stepViewModel.LoadFrom(copdRecord);

        stepViewModel.PropertyChanged += OnInnerViewModelIsDoneChanged;
      }

      Name = customMeasurment.Name;
    }

    /// <summary>
    /// Raising ShowMoveNext makes bindings read its getter, which also updates DisplayNext on a
    /// yes/no step.
    /// </summary>
    protected override void RefreshPropertyChanges()
    {
      RaisePropertyChanged(() => SelectedViewModelIndex);
      RaisePropertyChanged(() => SelectedViewModelIndexFromButton);
      RaisePropertyChanged(() => YesNoAnswered);
      RaisePropertyChanged(() => CanMoveNext);
      RaisePropertyChanged(() => CanMovePrevious);
      RaisePropertyChanged(() => ShowSubmit);
      RaisePropertyChanged(() => ShowMoveNext);
      RaisePropertyChanged(() => SubmitHidden);
      RaisePropertyChanged(() => YesNoAnswer);
    }

    private void YesNoViewModelOptionSelected(object sender, EventArgs e)
    {
      YesNoAnswered = true;
      YesNoAnswer = true;
    }

    /// <summary>
    /// Overload that sets only the target user; Steps stays as it was.
    /// </summary>
    public void Init(int currentUserId)
    {
      FormTargetUserId = currentUserId.ToString();
    }

    protected override void MakeSubmission()
    {
      var deviceDatas = new List<DeviceData>();
      // Every step adds its own entries to the shared list, which is built before authentication
      // starts.
      foreach (var viewModel in Steps)
      {
        viewModel.RetrieveDeviceData(deviceDatas);
      }

      // Move to authentication
      AuthenticateAndThen(() =>
      {
        // The first callback posts the data; an exception here clears IsSubmitting and shows the
        // exception message.
        Mvx.Trace("Auth complete");
        try
        {
          DoPost(deviceDatas);
        }
        catch (Exception ex)
        {
          Mvx.Trace("Exception seen {0}", ex.ToLongString());
          IsSubmitting = false;
          RaiseError("", ex.Message, () => {});
        }
      }, network =>
      {
        // The second callback gets a flag: when it is true the data is still posted, and either
        // way IsSubmitting is cleared.
        if (network)
        {
          DoPost(deviceDatas);
        }
        else
        {
          Mvx.Trace("Auth failed");
        }
        IsSubmitting = false;
      });

    }

    private void DoPost(List<DeviceData> deviceDatas)
    {
      _syncDataService.PostBT(deviceDatas.ToArray(), (success, message) =>
      {
        // Offline counts as success, so the wizard resets just as it does after a delivered post.
        // Failed only shows the message, and no other result raises anything.
        if (success == EnumSuccessNetwork.Success || success == EnumSuccessNetwork.Offline)
        {
          OnSubmitResult(true, message);
        }
        else if (success == EnumSuccessNetwork.Failed)
        {
          RaiseError("", message, () => {});
        }
      });
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      switch (args.PropertyName)
      {
        case "IsSubmitting":
        case "IsAuthenticating":
          RaisePropertyChanged(() => IsSubmittingOrAuthenticating);
          break;
      }
    }

    /// <summary>
    /// Forwards a step's IsDone change as the container's own IsDone, whose value depends on all
    /// the steps.
    /// </summary>
    private void OnInnerViewModelIsDoneChanged(object s, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsDone")
        {
            // if a child viewmodel changes to reflect we are done
            RaisePropertyChanged(() => IsDone);
        }
    }
  }
}
