/*
 * Drives a six-step COPD measurement wizard. The constructor creates each step through the IoC
 * container and points it back at this view model. It then restores each step's values from the
 * persisted COPD record and forwards each step's IsDone changes. Three yes/no question steps
 * report answers through YesNoViewModelOptionSelected. Hiding the view writes every step into a
 * fresh record and stores it in persistence. MakeSubmission builds the same kind of record, stamps
 * the target user on it and hands it to the upload service with the inherited OnSubmitResult
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;
using ObvaTec.Common.Services.Security;

namespace ObvaTec.Common.ViewModels.Questions
{
    public class MeasureViewModel : BaseMeasureViewModel, IVisibleAware
    {
        public MeasureViewModel(IMvxReachability reachability,
                                    ICareSamlLoginFactory careSamlLoginFactory, 
                                    IAppSettings appSettings,
                                    ICOPDUploadService uploadService, 
                                    ICOPDPersistence copdPersistence, 
                                    ISyncDataService syncDataService)
            : base(reachability,careSamlLoginFactory, appSettings, uploadService, copdPersistence, syncDataService)
        {

            // Each step gets ContainerView set to this so it can read sibling steps; the Nonin
            // step, for instance, reads Steps[1] for its IsNextDone.
            var noninViewModel = Mvx.IocConstruct<NoninViewModel>();
            noninViewModel.ContainerView = this;

            var zephyrViewModel = Mvx.IocConstruct<ZephyrViewModel>();
            zephyrViewModel.ContainerView = this;

            var temperatureViewModel = Mvx.IocConstruct<TemperatureViewModel>();
            temperatureViewModel.ContainerView = this;

            var increaseInBreathViewModel = Mvx.IocConstruct<IncreaseInBreathViewModel>();
            increaseInBreathViewModel.ContainerView = this;
            increaseInBreathViewModel.OptionSelected += YesNoViewModelOptionSelected;

            var increaseInCoughViewModel = Mvx.IocConstruct<IncreaseInCoughViewModel>();
            increaseInCoughViewModel.OptionSelected += YesNoViewModelOptionSelected;
            increaseInCoughViewModel.ContainerView = this;

            var colorSpitViewModel = Mvx.IocConstruct<ColorSpitViewModel>();
            colorSpitViewModel.OptionSelected += YesNoViewModelOptionSelected;
            colorSpitViewModel.ContainerView = this;

            // The list order is the wizard order, and index 1 must stay the Zephyr step because
            // the Nonin step checks Steps[1].
            Steps = new List<BaseStepViewModel> { noninViewModel, zephyrViewModel, temperatureViewModel, increaseInBreathViewModel, increaseInCoughViewModel, colorSpitViewModel };

            // Each step pulls its own fields from the single persisted record, so values entered
            // earlier reappear when the wizard is rebuilt.
            var copdRecord = CopdPersistence.COPDRecord;
            foreach (var item in Steps)
            {
                item.LoadFrom(copdRecord);
            }

            foreach (var step in Steps)
            {
                // Any step's IsDone change re-raises this view model's IsDone so bindings
                // recompute it.
                step.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsDone")
                        RaisePropertyChanged(() => IsDone);
                };
            }
            // IsSubmittingOrAuthenticating is derived, so it must be re-announced whenever either
            // of its source properties changes.
            PropertyChanged += (sender, args) =>
            {
                var property = args.PropertyName;
                if (property == "IsSubmitting" || property == "IsAuthenticating")
                {
                    RaisePropertyChanged(() => IsSubmittingOrAuthenticating);
                }


            };
        }

        /// <summary>
        /// Shared handler for the three yes/no steps wired above. Any option chosen sets both
        /// YesNoAnswered and YesNoAnswer to true; which option was picked is not inspected.
        /// </summary>
        private void YesNoViewModelOptionSelected(object sender, EventArgs e)
        {
            YesNoAnswered = true;
            YesNoAnswer = true;
        }

        /// <summary>
        /// The id is kept as its decimal string, for example 42 becomes "42", and is copied onto
        /// the record at submission.
        /// </summary>
        public void Init(int currentUserId)
        {
            FormTargetUserId = currentUserId.ToString();
        }


        public override string Title
        {
            get
            {
                return "Measurement".Local();
            }
        }
        /// <summary>
        /// Only the hide transition does work: becoming visible does nothing, and becoming hidden
        /// persists the current step values.
        /// </summary>
        public void IsVisible(bool isVisible)
        {
            if (!isVisible)
            {
                SaveData();
            }
        }

        private void SaveData()
        {
            // A new record is filled rather than the loaded one, so any field no step writes ends
            // up at its default, and FormTargetUserId is not set here.
            var copdRecord = new COPDRecord();
            foreach (var item in Steps)
            {
                item.SaveTo(copdRecord);
            }

            CopdPersistence.COPDRecord = copdRecord;
        }


        /// <summary>
        /// Re-announces navigation, submit visibility and yes/no state together so all bound
        /// controls refresh at once.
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

        protected override void MakeSubmission()
        {
            var copdRecord = new COPDRecord();
            foreach (var item in Steps)
            {
                item.SaveTo(copdRecord);
            }
            copdRecord.FormTargetUserId = FormTargetUserId;

            // IsSubmitting is raised before the upload starts so the busy state, and through it
            // IsSubmittingOrAuthenticating, update; the outcome arrives via OnSubmitResult.
            IsSubmitting = true;
            Mvx.Trace("Requesting Auth");
            UploadService.SendToServer(AppSettings.DomainUrl, copdRecord, OnSubmitResult);
        }
    }
}
