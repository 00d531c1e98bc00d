/*
 * Collects a pain report for one body side. The view picks a side, places one pain point, chooses
 * a level from five localized labels and submits; the view model then fills in the target user and
 * side and posts the report through the sync service. CurrentBodyIndex drives everything tied to a
 * side, because BodyPosition turns it into the side name used to filter history, tag new points
 * and stamp the submitted report. ScaleData is the one record that the level, position, delete and
 * submit commands all change. Init should run before PainHistorial or an admin submit needs the
 * user id.
 */
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System;

namespace ObvaTec.Common.ViewModels
{
    public class EDPainScaleViewModel : BaseViewModel
    {
        #region Private fields
        private readonly ISyncDataService _syncDataService;
        private readonly IEventRepository _eventRepository;

        /// <summary>
        /// Set by Init. It is the target user of a report only for admins, and it is always the key
        /// for the pain history lookup.
        /// </summary>
        private string _currentUserId;
        private string _currentUserSex;
        private int _currentBodyIndex;
        private PainScaleData _scaleData;
        private List<PainScaleData> _painHistorial;

        private IMvxCommand _submitCommand;
        
        private readonly ConfirmInteraction _endSubmitInteraction = new ConfirmInteraction();
        #endregion

        #region Constructor
        public EDPainScaleViewModel(IMvxReachability reachability,
            ICareSamlLoginFactory careSamlLoginFactory,
            IAppSettings appSettings,
            IEventRepository eventRepository,
            ISyncDataService syncDataService)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            _syncDataService = syncDataService;
            _eventRepository = eventRepository;
            CurrentBodyIndex = 0;

            IsSubmitting = false;
        }

        public void Init(string userid, string sex)
        {
            _currentUserId = userid;
            _currentUserSex = sex;
        }
        #endregion

        public string FormName => "PainScale".Local();
        public override string Title => FormName;

        /// <summary>
        /// Only multiples of 4 reset to 0, so 4 wraps back to front, but 5 is stored as is and
        /// BodyPosition turns it into an empty side name.
        /// </summary>
        public int CurrentBodyIndex
        {
            get
            {
                return _currentBodyIndex;
            }
            set
            {
                _currentBodyIndex = value;
                if(value%4 == 0)
                {
                    _currentBodyIndex = 0;
                }
            }
        }
        /// <summary>
        /// Admins see the sex passed to Init for the user they report on; other users see their own
        /// sex from AppSettings.
        /// </summary>
        public string CurrentUserSex
        {
            get
            {
                if (AppSettings.IsAdmin)
                {
                    return _currentUserSex;
                }
                else
                {
                    return AppSettings.UserSex;
                }
            }
        }
        public PainScaleData ScaleData
        {
            get
            {
                // Created on first read without raising PropertyChanged; only the setter notifies
                // bindings.
                if (_scaleData == null)
                {
                    _scaleData = new PainScaleData();
                }
                return _scaleData;
            }
            set
            {
                _scaleData = value;
                RaisePropertyChanged(() => ScaleData);
            }
        }

        public List<PainScaleData> PainHistorial
        {
            get
            {
                // Each read calls the repository again and returns a new list holding only reports
                // with at least one pain point on the current side; with index 2, for example, it
                // keeps reports that have a point at back.
                _painHistorial = _eventRepository.FillRedDots(_currentUserId);
                return _painHistorial.Where(x => x.PainPoints.Any(y => y.Location == BodyPosition(CurrentBodyIndex))).ToList();
            }
        }

        public IConfirmInteraction EndSubmit
        {
            get { return _endSubmitInteraction; }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return _submitCommand ?? (_submitCommand = new MvxCommand(DoSubmit));
            }
        }

        /// <summary>
        /// Built anew on each read. The order is the level scale, because
        /// CommandSelectAssesmentOfPain turns a label's index into level index + 1.
        /// </summary>
        public List<string> AssessmentOfPain
        {
            get
            {
                List<string> assesments = new List<string>();
                assesments.Add("1NoPain".Local());
                assesments.Add("2LightPain".Local());
                assesments.Add("3ModeratePain".Local());
                assesments.Add("4SeverePain".Local());
                assesments.Add("5UnbearablePain".Local());
                return assesments;
            }
        }

        private void DoSubmit()
        {
            IsSubmitting = true;
            // Admins submit on behalf of the user given to Init; others submit for their own
            // AppSettings.UserId.
            if (AppSettings.IsAdmin)
            {
                ScaleData.FormTargetUserId = _currentUserId;
            }
            else
            {
                ScaleData.FormTargetUserId = AppSettings.UserId.ToString();
            }
            // Side is stamped at submit time so that both the report and its point match the side
            // currently shown; the comment is copied so the point carries it too.
            ScaleData.Location = BodyPosition(CurrentBodyIndex);
            ScaleData.PainPoint.Location = BodyPosition(CurrentBodyIndex);
            ScaleData.PainPoint.Comment = ScaleData.Comment;
            // The completion callback switches to the main thread before raising EndSubmit with an
            // empty title and message and no actions; IsSubmitting is not reset in this method.
            _syncDataService.PostScaleData(ScaleData, PostCallBackColor, () =>
            {
                InvokeOnMainThread(() =>
                {
                    _endSubmitInteraction.Raise(string.Empty, string.Empty, (Action)null, (Action)null);
                });
            });
        }

        /// <summary>
        /// Maps 0 to front, 1 to left, 2 to back and 3 to right; any other index gives an empty
        /// string.
        /// </summary>
        private string BodyPosition(int currentBodyIndex)
        {
            if (currentBodyIndex == 0)
            {
                return "front";
            }
            if (currentBodyIndex == 1)
            {
                return "left";
            }
            if (currentBodyIndex == 2)
            {
                return "back";
            }
            if (currentBodyIndex == 3)
            {
                return "right";
            }

            return string.Empty;
        }

        /// <summary>
        /// A new command is created on each read, unlike the cached SubmitCommand.
        /// </summary>
        public IMvxCommand CommandSelectAssesmentOfPain
        {
            get
            {
                return new MvxCommand<string>(element =>
                {
                    // The third label has index 2 and gives level 3; a label not in the list has
                    // IndexOf -1 and gives level 0.
                    ScaleData.PainPoint.Level = AssessmentOfPain.IndexOf(element) + 1;
                });
            }
        }

        public IMvxCommand CommandPostPosition
        {
            get
            {
                // Replaces any earlier points with one point at the tapped X and Y on the current
                // side, so the report holds a single point.
                return new MvxCommand<PainPoint>(point =>
                {
                    List<PainPoint> points = new List<PainPoint>();
                    points.Add(new PainPoint
                    {
                        X = point.X,
                        Y = point.Y,
                        Location = BodyPosition(_currentBodyIndex)
                    });
                    ScaleData.PainPoints = points.ToArray();
                });
            }
        }

        public IMvxCommand CommandDeletePainDot
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Removes the stored report by its Id, then starts a fresh record, which
                    // notifies bindings through the setter.
                    _eventRepository.DeletePainScale(ScaleData.Id);
                    ScaleData = new PainScaleData();
                });
            }
        }

        public IMvxCommand CommandUpdatePainDot
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Removes the stored report by its Id but, unlike CommandDeletePainDot, keeps
                    // the current ScaleData in memory.
                    _eventRepository.DeletePainScale(ScaleData.Id);
                });
            }
        }
    }
}
