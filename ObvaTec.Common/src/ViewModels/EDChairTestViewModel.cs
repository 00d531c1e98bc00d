/*
 * Records a chair-test result (a repetition count plus a comment) for one user, saves it in the
 * local event repository and posts it through the sync service. StartResetCommand toggles a timer
 * state that reaches the view through StartInteraction and zeroes the counter, while AddCommand
 * increases it. Submitting disables the controls until CommandNew enables them again.
 */
using System;
using System.Windows.Input;

using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.StartTimer;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;

namespace ObvaTec.Common.ViewModels
{
    public class EDChairTestViewModel : BaseViewModel
    {
        private readonly IEventRepository _eventRepository;
        private readonly IAppSettings _appSettings;
        private readonly ISyncDataService _syncDataService;
        private string _currentUserId;
        private IMvxCommand _submitCommand;
        private int _counter;
        private bool _enabledControls;
        /// <summary>
        /// Flips on each StartResetCommand execution, and the new value is passed to the view
        /// through the interaction; it starts false, so the first press raises true.
        /// </summary>
        private bool _startTimer = false;

        public IStartTimerInteraction StartInteraction
        {
            get { return _startInteraction; }
        }

        protected readonly StartTimerInteraction _startInteraction = new StartTimerInteraction();

        public EDChairTestViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings, IEventRepository eventRepository, ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _eventRepository = eventRepository;
            _appSettings = appSettings;
            _syncDataService = syncDataService;
            EnabledControls = true;
        }

        /// <summary>
        /// The stored id is used only when an admin submits; for other users DoSubmit targets the
        /// logged-in user's own id instead.
        /// </summary>
        public void Init(string userid)
        {
            _currentUserId = userid;

        }

        public string FormName
        {
            get { return "StoleGangTest".Local(); }
        }

        public override string Title
        {
            get { return FormName; }
        }

        public bool DisableMedicine
        {
            get { return _appSettings.DisableMedicine; }
        }

        public ICommand SubmitCommand
        {
            // The command is created on first access and reused afterwards, while the other
            // commands here build a new instance on every get.
            get { return _submitCommand = _submitCommand ?? new MvxCommand(DoSubmit); }
        }

        public int Counter
        {
            get { return _counter; }
            set
            {
                _counter = value;
                RaisePropertyChanged(() => Counter);
            }

        }

        public String Comment { get; set; }

        public bool EnabledControls
        {
            get { return _enabledControls; }
            set
            {
                _enabledControls = value;
                RaisePropertyChanged(() => EnabledControls);
            }
        }

        private void DoSubmit()
        {
            var _chairData = new ChairTestData()
            {
                Counter = _counter,
                Comment = Comment,
            };
            // Admins submit on behalf of the user given to Init; everyone else submits for their
            // own user id.
            if (AppSettings.IsAdmin)
            {
                _chairData.FormTargetUserId = _currentUserId;
            }
            else
            {
                _chairData.FormTargetUserId = AppSettings.UserId.ToString();
            }
            // The local insert happens before the post starts and does not depend on the post's
            // outcome.
            _eventRepository.InsertMeasureChairTestData(_chairData);
            IsSubmitting = true;
            _syncDataService.PostChairData(_chairData, PostCallBackColor);
            // Controls stay disabled after a submit until CommandNew re-enables them; Counter and
            // Comment are not cleared here.
            EnabledControls = false;
        }

        public IMvxCommand AddCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Increments the field directly and raises the notification by hand, which has
                    // the same effect as going through the Counter setter.
                    _counter++;
                    RaisePropertyChanged(() => Counter);
                });
            }
        }
        public IMvxCommand StartResetCommand
        {
            get
            {
                return new MvxCommand(() =>{
                    _startTimer = (_startTimer) ? false : true;
                    // The counter is zeroed on both start and stop, so pressing start after 7
                    // increments begins again from 0.
                    Counter = 0;
                    _startInteraction.Raise(_startTimer);
               });
            }
        }

        public IMvxCommand CommandNew
        {
            get
            {
                return new MvxCommand(() => EnabledControls = true);
            }

        }
    }
}
