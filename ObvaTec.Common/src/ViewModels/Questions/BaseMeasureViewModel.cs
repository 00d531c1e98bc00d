/*
 * Runs a multi-step question wizard. It holds the list of step view models and tracks which one is
 * selected, and it offers commands to move between steps, select, reset, cancel and submit. Every
 * change to SelectedViewModelIndex also updates the button index and calls the
 * RefreshPropertyChanges hook, so a derived class decides which bindings are notified. Submitting
 * goes through DoSubmit, which asks for confirmation when a step is unfinished, then calls the
 * MakeSubmission hook. The derived class reports back through OnSubmitResult, which clears
 * IsSubmitting and, on success, resets the persisted COPD record and every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels.Questions
{
  public class BaseMeasureViewModel: BaseViewModel
    {
        private readonly ICOPDUploadService _uploadService;
        private readonly ICOPDPersistence _copdPersistence;
        private readonly ISyncDataService _syncDataService;
        private List<BaseStepViewModel> _steps;
        private int _selectedViewModelIndex;
        /// <summary>
        /// Mirrors _selectedViewModelIndex: each write to either index property ends with both
        /// fields holding the same value.
        /// </summary>
        private int _selectedViewModelIndexFromButton;
        private string _comment;
        private bool _yesNoAnswered;
        /// <summary>
        /// Holds the last yes/no answer; the getter overwrites it from the current step whenever
        /// that step is a direct YesNoViewModel subclass.
        /// </summary>
        private bool? _yesNoAnswer;
        private bool _isSubmitting;

        protected ICOPDUploadService UploadService
        {
            get { return _uploadService; }
        }

        protected ICOPDPersistence CopdPersistence
        {
            get { return _copdPersistence; }
        }

        protected ISyncDataService SyncDataService { get { return _syncDataService; } }

        /// <summary>
        /// Null until a derived class assigns it, so every member that reads Count or indexes Steps
        /// needs it set first.
        /// </summary>
        public List<BaseStepViewModel> Steps
        {
            get { return _steps; }
            protected set
            {
                _steps = value;
                RaisePropertyChanged(() => Steps);
            }
        }

        public int SelectedViewModelIndex
        {
            get { return _selectedViewModelIndex; }
            set
            {
                _selectedViewModelIndex = value;
                _selectedViewModelIndexFromButton = value;
                RefreshPropertyChanges();
            }
        }

        /// <summary>
        /// Goes through SelectedViewModelIndex and then clears YesNoAnswered, so
        /// RefreshPropertyChanges runs twice for one button press.
        /// </summary>
        public int SelectedViewModelIndexFromButton
        {
            get { return _selectedViewModelIndexFromButton; }
            set
            {
                _selectedViewModelIndexFromButton = value;
                SelectedViewModelIndex = _selectedViewModelIndexFromButton;
                YesNoAnswered = false;
            }
        }

        /// <summary>
        /// True only on the last step, e.g. with 6 steps only at index 5; SubmitHidden is its
        /// negation.
        /// </summary>
        public bool ShowSubmit
        {
            get { return _selectedViewModelIndex == Steps.Count - 1; }
        }

        /// <summary>
        /// Reading this has a side effect: when the current step is a yes/no step, its DisplayNext
        /// is set to the same value, so the step's own Next button follows the container.
        /// </summary>
        public bool ShowMoveNext
        {
            get
            {
                var b = CanMoveNext;
                if (RequiresYesNoPrompt)
                {
                    ((YesNoViewModel)Steps[SelectedViewModelIndex]).DisplayNext = b;
                }

                return b;
            }
        }

        public bool SubmitHidden
        {
            get { return !ShowSubmit; }
        }

        public string FormTargetUserId { get; set; }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        /// <summary>
        /// IndexOf yields -1 for a view model that is not in Steps; RequiresYesNoPrompt then
        /// reports false instead of indexing out of range.
        /// </summary>
        public IMvxCommand SelectItem
        {
            get
            {
                return new MvxCommand<BaseStepViewModel>(vm =>
                {
                    SelectedViewModelIndex = Steps.IndexOf(vm);
                    YesNoAnswered = false;
                });
            }
        }

        /// <summary>
        /// Casts each step to MvxNotifyPropertyChanged and re-raises IsPrevDone and IsNextDone, so
        /// bound progress markers re-read values that depend on neighbouring steps.
        /// </summary>
        public void RedrawProgress()
        {
            foreach (var viewModel in Steps)
            {
                var stepViewModel = (MvxNotifyPropertyChanged) viewModel;
                stepViewModel.RaisePropertyChanged("IsPrevDone");
                stepViewModel.RaisePropertyChanged("IsNextDone");
            }
        }

        public IMvxCommand MoveNext
        {
            get
            {
                return new MvxCommand(() =>
                {
                  if (!CanMoveNext)
                        return;

                    YesNoAnswered = false;
                    SelectedViewModelIndex += 1;
                });
            }
        }

        /// <summary>
        /// Index 0 of 6 steps gives true; index 5 gives false, which makes the MoveNext command do
        /// nothing there.
        /// </summary>
        public bool CanMoveNext
        {
            get { return SelectedViewModelIndex < Steps.Count - 1; }
        }

        public IMvxCommand MovePrevious
        {
            get
            {
                return new MvxCommand(() =>
                {
                  if (!CanMovePrevious)
                        return;

                    YesNoAnswered = false;
                    SelectedViewModelIndex -= 1;
                });
            }
        }

        public bool CanMovePrevious
        {
            get { return SelectedViewModelIndex > 0; }
        }

        public IMvxCommand Reset
        {
            get { return new MvxCommand(ResetAllSteps); }
        }

        /// <summary>
        /// The persisted COPD record is cleared before the steps reset, and going back to index 0
        /// refreshes the navigation bindings through the index setter.
        /// </summary>
        protected void ResetAllSteps()
        {
            CopdPersistence.Reset();
            foreach (var stepViewModel in Steps)
                stepViewModel.Reset();

            SelectedViewModelIndex = 0;
        }

        public bool YesNoAnswered
        {
            get { return _yesNoAnswered; }
            set
            {
                _yesNoAnswered = value;
                RefreshPropertyChanges();
            }
        }

        /// <summary>
        /// Matches only when the current step's direct base type is YesNoViewModel:
        /// HeadacheQuestionViewModel matches, but ColorSpitViewModel, whose base is
        /// YesNoAndCommentViewModel, does not.
        /// </summary>
        private bool RequiresYesNoPrompt
        {
            get
            {
                var b = false;
                if (SelectedViewModelIndex >= 0)
                {
                    if (Steps[SelectedViewModelIndex].GetType().GetTypeInfo().BaseType == typeof (YesNoViewModel))
                    {
                        b = true;
                    }
                }

                return b;
            }
        }

        public IMvxCommand Cancel
        {
            get { return new MvxCommand(() => Close(this)); }
        }


        /// <summary>
        /// Every step must be done; an empty Steps list counts as done.
        /// </summary>
        public bool IsDone
        {
            get { return Steps.All(s => s.IsDone); }
        }

        /// <summary>
        /// Index 0 always gives false; for index 2 the result is Steps[1].IsDone &amp;&amp;
        /// Steps[2].IsDone.
        /// </summary>
        public bool checkPrevDone(int index)
        {
            if (index > 0)
            {
                Mvx.Trace("checkPrevDone");
               
                if (Steps[index-1].IsDone && Steps[index].IsDone)
                {
                  
                    return true;
                }
               
                else return false;
            }
            return false;
        }
        /// <summary>
        /// The last index always gives false; for index 2 the result is Steps[3].IsDone &amp;&amp;
        /// Steps[2].IsDone.
        /// </summary>
        public bool checkNextDone(int index)
        {
            if (index < Steps.Count - 1)
            {
                Mvx.Trace("checkNextDone");
                if ((Steps[index + 1].IsDone && Steps[index].IsDone))
                {
                  
                    return true;
                }
              
                else return false;
            }
            return false;
        }

        /// <summary>
        /// When the current step is not a direct YesNoViewModel subclass, the getter returns
        /// whatever value was last stored.
        /// </summary>
        public bool? YesNoAnswer
        {
            get
            {
                if (RequiresYesNoPrompt)
                {
                    var yesNoViewModel = (YesNoViewModel) Steps[SelectedViewModelIndex];
                    _yesNoAnswer = yesNoViewModel.Answer;
                }
                return _yesNoAnswer;
            }
            set
            {
                _yesNoAnswer = value;
                RaisePropertyChanged(() => YesNoAnswer);
            }
        }

        public IMvxCommand Submit
        {
            get { return new MvxCommand(DoSubmit); }
        }


        public override bool IsSubmitting
        {
            get { return _isSubmitting; }
            set
            {
                _isSubmitting = value;
                RaisePropertyChanged(() => IsSubmitting);
            }
        }

        /// <summary>
        /// A fully completed wizard is submitted at once; otherwise a localized confirmation is
        /// raised with MakeSubmission handed over as its callback.
        /// </summary>
        private void DoSubmit()
        {
            if (IsDone)
            {
                MakeSubmission();
            }
            else
            {
                _confirmInteraction.Raise("app_name".Local(), "Not all steps have completed. Do you want to send anyway?".Local(), MakeSubmission, null);
            }
        }

        /// <summary>
        /// This class raises no change notification for it; CustomMeasurementViewModel raises it
        /// when IsSubmitting or IsAuthenticating changes.
        /// </summary>
        public bool IsSubmittingOrAuthenticating
        {
            get { return IsSubmitting || IsAuthenticating; }
        }

        /// <summary>
        /// Empty hook: derived classes raise here the notifications for the navigation properties,
        /// which every index or YesNoAnswered change triggers.
        /// </summary>
        protected virtual void RefreshPropertyChanges()
        {
        }

        /// <summary>
        /// Empty hook called by DoSubmit; a derived class gathers and sends the data and then calls
        /// OnSubmitResult.
        /// </summary>
        protected virtual void MakeSubmission()
        {
        }

        /// <summary>
        /// A null message falls back to the localized title key. Steps and the persisted record are
        /// reset only on success; after a failure the answers stay in place for another attempt.
        /// </summary>
        protected void OnSubmitResult(bool result, string message)
        {
            Mvx.Trace("Submit Back: {0} {1}", result, message);
            IsSubmitting = false;
            if (result)
            {
                RaiseError("data_submitted_succesfully".Local(), message ?? "data_submitted_succesfully".Local(), () => { });
                ResetAllSteps();
            }
            else
            {
                RaiseError("data_submitted_not_succesfully".Local(), message ?? "data_submitted_not_succesfully".Local(), () => { });
            }
        }

        public BaseMeasureViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings, ICOPDUploadService uploadService, ICOPDPersistence copdPersistence, ISyncDataService syncDataService) : base(reachability, careSamlLoginFactory, appSettings)
        {
            _uploadService = uploadService;
            _copdPersistence = copdPersistence;
            _syncDataService = syncDataService;
        }
    }
}
