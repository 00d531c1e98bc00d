/*
 * Runs the pregnancy measurement wizard: a blood pressure step followed by four yes/no questions.
 * Each step is created through the IoC container, attached to this view model and restored from
 * the PregnantRecord kept by the COPD persistence service. The question steps share one handler
 * that marks the yes/no state answered, and each step's IsDone change is re-raised here. Hiding
 * the view rebuilds a PregnantRecord from all steps and stores it. MakeSubmission builds the same
 * record, adds the target user and passes it to the upload service.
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
using ObvaTec.Common.ViewModels.Health;

namespace ObvaTec.Common.ViewModels.Questions
{
    public class PregnantMeasureViewModel : BaseMeasureViewModel, IVisibleAware
    {
        public PregnantMeasureViewModel(IMvxReachability reachability,
                                    ICareSamlLoginFactory careSamlLoginFactory,
                                    IAppSettings appSettings,
                                    ICOPDUploadService uploadService, 
                                    ICOPDPersistence copdPersistence, 
                                    ISyncDataService syncDataService)
            : base(reachability,careSamlLoginFactory, appSettings, uploadService, copdPersistence, syncDataService)
        {

            // Each step is pointed at this container so it can consult sibling steps and wizard
            // state.
            var bloodPressureViewModel = Mvx.IocConstruct<BloodPressureViewModel>();
            bloodPressureViewModel.ContainerView = this;

            var headacheQuestionViewModel = Mvx.IocConstruct<HeadacheQuestionViewModel>();
            headacheQuestionViewModel.ContainerView = this;
            headacheQuestionViewModel.OptionSelected += YesNoViewModelOptionSelected;

            var sightImpairmentsQuestionViewModel = Mvx.IocConstruct<SightImpairmentsQuestionViewModel>();
            sightImpairmentsQuestionViewModel.ContainerView = this;
            sightImpairmentsQuestionViewModel.OptionSelected += YesNoViewModelOptionSelected;

            var abdominalPainQuestionViewModel = Mvx.IocConstruct<AbdominalPainQuestionViewModel>();
            abdominalPainQuestionViewModel.ContainerView = this;
            abdominalPainQuestionViewModel.OptionSelected += YesNoViewModelOptionSelected;

            var doYouFeelLifeViewModel = Mvx.IocConstruct<DoYouFeelLifeQuestionViewModel>();
            doYouFeelLifeViewModel.ContainerView = this;
            doYouFeelLifeViewModel.OptionSelected += YesNoViewModelOptionSelected;

            // The list order is the wizard order used for navigation, and LoadFrom, SaveTo and the
            // IsDone wiring all walk it in this order.
            Steps = new List<BaseStepViewModel> { bloodPressureViewModel,
                                                headacheQuestionViewModel,
                                                sightImpairmentsQuestionViewModel,
                                                abdominalPainQuestionViewModel,
                                                doYouFeelLifeViewModel};

            // Steps read their fields from the PregnantRecord slot rather than COPDRecord, so
            // every step here must accept a PregnantRecord.
            var copdRecord = CopdPersistence.PregnantRecord;
            foreach (var item in Steps)
            {
                item.LoadFrom(copdRecord);
            }

            foreach (var step in Steps)
            {
                // Forwards each child's IsDone change so bindings re-read this view model's
                // IsDone.
                step.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsDone")
                        RaisePropertyChanged(() => IsDone);
                };
            }
            // Keeps the derived IsSubmittingOrAuthenticating in step with its two source
            // properties.
            PropertyChanged += (sender, args) =>
            {
                var property = args.PropertyName;
                if (property == "IsSubmitting" || property == "IsAuthenticating")
                {
                    RaisePropertyChanged(() => IsSubmittingOrAuthenticating);
                }


            };
        }

        public override string Title
        {
            get
            {
                return "PregnantMeasurement".Local();
            }
        }

        /// <summary>
        /// Any option on any of the four question steps sets both YesNoAnswered and YesNoAnswer to
        /// true; the chosen option is not inspected.
        /// </summary>
        private void YesNoViewModelOptionSelected(object sender, EventArgs e)
        {
            YesNoAnswered = true;
            YesNoAnswer = true;
        }

        /// <summary>
        /// Stores the id as text, for example 7 as "7", for MakeSubmission to stamp on the record.
        /// </summary>
        public void Init(int currentUserId)
        {
            FormTargetUserId = currentUserId.ToString();
        }

        /// <summary>
        /// Persists only when the view is hidden; becoming visible does nothing.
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
            // Starts from an empty PregnantRecord, so fields no step writes are reset, and
            // FormTargetUserId stays unset in storage.
            var pregnantRecord = new PregnantRecord();
            foreach (var item in Steps)
            {
                item.SaveTo(pregnantRecord);
            }

            CopdPersistence.PregnantRecord = pregnantRecord;
        }

        /// <summary>
        /// Raises change notifications for navigation, submit visibility and yes/no state together.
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
            var pregnantRecord = new PregnantRecord();
            foreach (var item in Steps)
            {
                item.SaveTo(pregnantRecord);
            }

            pregnantRecord.FormTargetUserId = FormTargetUserId;

            // Set before the upload call so the busy state shows while the request is pending; the
            // result comes back through the base class's OnSubmitResult.
            IsSubmitting = true;
            Mvx.Trace("Requesting Auth");
            UploadService.SendToServer(AppSettings.DomainUrl, pregnantRecord, OnSubmitResult);
        }
    }
}
