/*
 * Activity where the user marks pain points on a body picture, rates each one with a slider and
 * submits them through EDPainScaleViewModel. The user drags a locator image with touch. On release
 * a confirm bar appears, and on OK the locator's margins plus a quarter-size aim offset become
 * percentages of the body image and are posted to the view model. Saved points from PainHistorial
 * are drawn as small red dot views over the body. Tapping a dot opens the pain dialog with edit
 * buttons, and Move enters editing mode, where only that dot can be dragged and the locator
 * ignores touches. _layoutParamsMovement is shared by the drag handlers and GetPainCoordinates, so
 * whichever view was last pressed is the one whose position gets posted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI;
using ObvaTec.Droid.Utils;
using UIUtils = ObvaTec.Droid.Utils.UIUtils;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof (EDPainScaleViewModel))]
    [Activity(Label = "Fensabex Care", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EDPainScaleView : BaseActivity
    {
        /// <summary>
        /// Subscriptions to view model events; OnResume replaces them and OnDestroy disposes them.
        /// </summary>
        private IDisposable _errorInteractionSubscription;
        private IDisposable _endSubmitSubscription;
        private IDisposable _confirmInteractionSubscription;
        private ScrollView _scrollView;
        private ImageView _imvLocator;

        /// <summary>
        /// Four body views per sex, picked by CurrentBodyIndex; only the selected one is Visible.
        /// </summary>
        private CustomImageView[] _girlBodies;
        private CustomImageView[] _boyBodies;

        private CustomImageView _selectedImage;

        /// <summary>
        /// Distance between the touch's raw screen point and the dragged view's margins at Down, so
        /// the view keeps the same grab point while it moves.
        /// </summary>
        private float _xDelta;
        private float _yDelta;


        /// <summary>
        /// Size last reported by any of the eight body views' SizeChanged; SetPainDots scales
        /// stored percentages to pixels with it.
        /// </summary>
        private int _width;
        private int _height;
        /// <summary>
        /// Layout params of the view being dragged (locator or dot); GetPainCoordinates reads its
        /// margins after the drag ends.
        /// </summary>
        private ViewGroup.MarginLayoutParams _layoutParamsMovement;
        private RelativeLayout _layoutBodylocator;

        private EditText _editArea;
        private PainScaleSlider _painScaleSlider;

        private RelativeLayout _painScaleDialog;
        private FrameLayout _layoutBody;

        private Button _buttonCancel;
        private ImageButton _btnSwichtBody;

        private Button _buttonOKPosition;
        private Button _buttonCancelPosition;

        private Button _buttonMove;
        private Button _buttonDelete;
        private Button _btnSubmit;
        private LinearLayout _dialogCorrectPosition;
        private LinearLayout _dialogMove;
        private LinearLayout _editButtons;

        /// <summary>
        /// A quarter of the dragged view's width and height, set on release and added to its
        /// margins so the posted point lies inside the view rather than at its top-left corner.
        /// </summary>
        private int _aimCorrectionX;
        private int _aimCorrectionY;

        /// <summary>
        /// True from the Move button until submit, cancel, body switch or position cancel; while
        /// true the locator ignores touches and only _redDotEditing can be dragged.
        /// </summary>
        private bool _isEditing;
        private bool _painDotMoving;
        private View _redDotEditing;
        /// <summary>
        /// Ensures one Up raises at most one CallOnClick until the next Down resets it.
        /// </summary>
        private bool _clickCalling;
        /// <summary>
        /// Copy of the edited dot's params taken at Down, put back if the move is cancelled.
        /// </summary>
        private FrameLayout.LayoutParams _startPointAfterMove;

        protected EDPainScaleViewModel EDPainScaleViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<EDPainScaleViewModel>(typeof (EDPainScaleViewModel)); }
        }

        /// <summary>
        /// The theme is chosen before base.OnCreate so it applies to the content view, and the
        /// controls are found before events, keyboard calls and body loading use them. The slider
        /// and the current point both start at level 5.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            ThemeHelper.ChooseTheme(this);
            base.OnCreate(bundle);
            this.RegisterWithPresenter();
            SetContentView(Resource.Layout.pain_scale_view);
            SetControls();
            SetEvents();
            // Hides any keyboard now and keeps it hidden when the window opens, so the text field
            // does not pop it up at start.
            var imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(_editArea.WindowToken, HideSoftInputFlags.None);
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            LoadBodies();
            ChangeBodyImage();
            _painScaleSlider.Initialize(5);
            EDPainScaleViewModel.ScaleData.PainPoint.Level = 5;
        }

        /// <summary>
        /// Looks up the eight body views and routes all of their size changes to one handler, then
        /// shows the body for the current sex and index.
        /// </summary>
        private void LoadBodies()
        {
            _girlBodies = new CustomImageView[4];
            _boyBodies = new CustomImageView[4];


            _girlBodies[0] = FindViewById<CustomImageView>(Resource.Id.imageBodyGirl1);
            _girlBodies[1] = FindViewById<CustomImageView>(Resource.Id.imageBodyGirl2);
            _girlBodies[2] = FindViewById<CustomImageView>(Resource.Id.imageBodyGirl3);
            _girlBodies[3] = FindViewById<CustomImageView>(Resource.Id.imageBodyGirl4);

            _boyBodies[0] = FindViewById<CustomImageView>(Resource.Id.imageBodyBoy1);
            _boyBodies[1] = FindViewById<CustomImageView>(Resource.Id.imageBodyBoy2);
            _boyBodies[2] = FindViewById<CustomImageView>(Resource.Id.imageBodyBoy3);
            _boyBodies[3] = FindViewById<CustomImageView>(Resource.Id.imageBodyBoy4);


            _girlBodies[0].SizeChanged += EDPainScaleViewSizeChanged;
            _girlBodies[1].SizeChanged += EDPainScaleViewSizeChanged;
            _girlBodies[2].SizeChanged += EDPainScaleViewSizeChanged;
            _girlBodies[3].SizeChanged += EDPainScaleViewSizeChanged;

            _boyBodies[0].SizeChanged += EDPainScaleViewSizeChanged;
            _boyBodies[1].SizeChanged += EDPainScaleViewSizeChanged;
            _boyBodies[2].SizeChanged += EDPainScaleViewSizeChanged;
            _boyBodies[3].SizeChanged += EDPainScaleViewSizeChanged;

            ChangeBodyImage();
        }

        /// <summary>
        /// The last view to change size wins, so _width and _height match whichever image was laid
        /// out most recently.
        /// </summary>
        private void EDPainScaleViewSizeChanged(object sender, EventArgs e)
        {
            var custom = (CustomImageView) sender;
            _width = custom.Width;
            _height = custom.Height;
        }

        /// <summary>
        /// Hides the old body and shows the new one. Any exception is reported to the insights
        /// service tagged with the out-of-memory event name and is not rethrown, so the screen
        /// keeps whatever state it had reached.
        /// </summary>
        private void ChangeBodyImage()
        {
            try
            {
                if (_selectedImage != null)
                    _selectedImage.Visibility = ViewStates.Gone;
                _selectedImage = GetBodyImage();
                _selectedImage.Visibility = ViewStates.Visible;
            }
            catch (Exception ex)
            {
                var productDatails = new Dictionary<string, string>();
                productDatails.Add(AnalyticsEventNames.OUTOFMEMORYERROR, "");
                Mvx.GetSingleton<IInsightsService>().ReportError(ex, productDatails);
            }
        }

        private CustomImageView GetBodyImage()
        {
            // Only the exact, case-sensitive string "male" selects the boy images; null or any
            // other value selects the girl images.
            if (EDPainScaleViewModel.CurrentUserSex != null && EDPainScaleViewModel.CurrentUserSex.Equals("male"))
            {
                switch (EDPainScaleViewModel.CurrentBodyIndex)
                {
                    case 0:
                        return _boyBodies[0];
                    case 1:
                        return _boyBodies[1];
                    case 2:
                        return _boyBodies[2];
                    case 3:
                        return _boyBodies[3];
                    // Any index outside 0–3 falls back to the first image.
                    default:
                        return _boyBodies[0];
                }
            }
            switch (EDPainScaleViewModel.CurrentBodyIndex)
            {
                case 0:
                    return _girlBodies[0];
                case 1:
                    return _girlBodies[1];
                case 2:
                    return _girlBodies[2];
                case 3:
                    return _girlBodies[3];
                default:
                    return _girlBodies[0];
            }
        }

        private void SetControls()
        {
            _scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            _editArea = FindViewById<EditText>(Resource.Id.editArea);
            _painScaleDialog = FindViewById<RelativeLayout>(Resource.Id.painScaleDialog);
            _layoutBody = FindViewById<FrameLayout>(Resource.Id.layoutBody);
            _btnSwichtBody = FindViewById<ImageButton>(Resource.Id.btnChangeBody);
            _buttonCancel = FindViewById<Button>(Resource.Id.btnCancelPainScaleDialog);
            _buttonOKPosition = FindViewById<Button>(Resource.Id.btnConfirmPainPosition);
            _buttonCancelPosition = FindViewById<Button>(Resource.Id.btnCancelPainPosition);
            _buttonMove = FindViewById<Button>(Resource.Id.btnMove);
            _buttonDelete = FindViewById<Button>(Resource.Id.btnDeletePain);
            _dialogCorrectPosition = FindViewById<LinearLayout>(Resource.Id.painCorrectPosition);
            _dialogMove = FindViewById<LinearLayout>(Resource.Id.painMove);
            _editButtons = FindViewById<LinearLayout>(Resource.Id.editButtons);
            _layoutBodylocator = FindViewById<RelativeLayout>(Resource.Id.layoutBodyLocator);
            _imvLocator = FindViewById<ImageView>(Resource.Id.imvLocator);
            _btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            _painScaleSlider = FindViewById<PainScaleSlider>(Resource.Id.painScaleSlider);
        }

        private void SetEvents()
        {
            _btnSubmit.Click += DoSubmit;
            _btnSwichtBody.Click += SwitchBody;
            _buttonCancel.Click += Cancel;
            _buttonOKPosition.Click += ButtonOKPositionClick;
            _buttonCancelPosition.Click += ButtonCancelPositionClick;
            _buttonMove.Click += ButtonMoveClick;
            _buttonDelete.Click += ButtonDeleteClick;
            // Locator touches are dropped while a dot is being edited, so the two drags never run
            // at once.
            _imvLocator.Touch += (sender, e) =>
            {
                if (!_isEditing)
                    Touch(sender, e);
            };
        }

        private void SelectedImageChanged(object sender, EventArgs e)
        {
            SetPainDots();
        }

        /// <summary>
        /// When a dot was being moved, its update command runs before the submit. The slider value
        /// is then copied into the current ScaleData so the submitted level matches what the user
        /// set.
        /// </summary>
        private void DoSubmit(object sender, EventArgs e)
        {
            if (_isEditing)
            {
                ((ICommand)EDPainScaleViewModel.CommandUpdatePainDot).Execute(null);
                _isEditing = false;
            }
            EDPainScaleViewModel.ScaleData.PainPoint.Level = _painScaleSlider.Value;
            EDPainScaleViewModel.SubmitCommand.Execute(null);
        }

        /// <summary>
        /// Advances the body index, shows the new picture and redraws the dots over it. It also
        /// leaves editing mode so a half-finished dot move is not carried onto the new body.
        /// </summary>
        private void SwitchBody(object sender, EventArgs e)
        {
            EDPainScaleViewModel.CurrentBodyIndex++;
            ChangeBodyImage();
            SetPainDots();
            _isEditing = false;
            _dialogMove.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Closes the pain dialog and the move bar, ends editing and hides the keyboard the text
        /// field may have opened.
        /// </summary>
        private void Cancel(object sender, EventArgs e)
        {
            _painScaleDialog.Visibility = ViewStates.Invisible;
            _dialogMove.Visibility = ViewStates.Invisible;
            _isEditing = false;
            UIUtils.HideKeyBoard(this, _editArea.WindowToken);
        }

        private void Touch(object sender, View.TouchEventArgs e)
        {
            // Stops the scroll view from taking the gesture, so a vertical drag moves the locator
            // instead of scrolling the page.
            _scrollView.RequestDisallowInterceptTouchEvent(true);
            // Masking keeps only the action type and drops the pointer index bits.
            switch (e.Event.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    _layoutParamsMovement = (RelativeLayout.LayoutParams) _imvLocator.LayoutParameters;
                    MotionDown(e.Event, _layoutParamsMovement);
                    break;

                case MotionEventActions.Up:
                    MotionUp(_imvLocator);
                    break;

                case MotionEventActions.Move:
                    MotionMove(e.Event, _imvLocator, (RelativeLayout.LayoutParams) _imvLocator.LayoutParameters);
                    break;
            }
        }

        /// <summary>
        /// Records where the finger sits relative to the view. Example: RawX 300 with LeftMargin
        /// 120 gives _xDelta 180, so a later move to RawX 350 puts the margin at 170.
        /// </summary>
        private void MotionDown(MotionEvent me, ViewGroup.MarginLayoutParams layoutParams)
        {
            _xDelta = me.RawX - layoutParams.LeftMargin;
            _yDelta = me.RawY - layoutParams.TopMargin;
        }

        private void MotionUp(View viewPosition)
        {
            ChangeState(PainScaleState.CorrectPosition);
            // Integer division: a locator 100 px wide gives an aim correction of 25.
            _aimCorrectionX = viewPosition.Width/4;
            _aimCorrectionY = viewPosition.Height/4;
        }

        /// <summary>
        /// Each axis is checked on its own, and a new margin is taken only if it lies in [0,
        /// container size minus view size); otherwise that axis keeps its old margin. Example:
        /// container 600 px wide and view 100 px wide, so x 499 is accepted and x 500 is not. The
        /// bounds always come from the locator layout, even when a dot is dragged. Reassigning
        /// LayoutParameters makes the view lay itself out again.
        /// </summary>
        private void MotionMove(MotionEvent me, View viewPosition, ViewGroup.MarginLayoutParams layoutParameters)
        {
            int xCoordinate = (int)(me.RawX - _xDelta);
            if (xCoordinate >= 0 && xCoordinate < _layoutBodylocator.Width - viewPosition.Width)
            {
                layoutParameters.LeftMargin = xCoordinate;
            }
            int yCoordinate = (int) (me.RawY - _yDelta);
            if (yCoordinate >= 0 && yCoordinate < _layoutBodylocator.Height - viewPosition.Height)
            {
                layoutParameters.TopMargin = yCoordinate;
            }
            viewPosition.LayoutParameters = layoutParameters;
        }

        /// <summary>
        /// Puts the locator back at the top-left corner at its current size, ready for the next
        /// point.
        /// </summary>
        private void SetDefaultPositionLocator()
        {
            var layoutParameters = new RelativeLayout.LayoutParams(_imvLocator.Width, _imvLocator.Height);
            layoutParameters.LeftMargin = 0;
            layoutParameters.TopMargin = 0;
            _imvLocator.LayoutParameters = layoutParameters;
        }

        /// <summary>
        /// Deletes the current point through the view model, then closes the dialogs and redraws
        /// the dots without it.
        /// </summary>
        private void ButtonDeleteClick(object sender, EventArgs e)
        {
            ((ICommand)EDPainScaleViewModel.CommandDeletePainDot).Execute(null);
            ChangeState(PainScaleState.Deleted);
        }

        private void ButtonMoveClick(object sender, EventArgs e)
        {
            ChangeState(PainScaleState.Move);
        }

        /// <summary>
        /// Hides the confirm bar and edit buttons. If a dot was being moved, it goes back to the
        /// params captured when the drag began.
        /// </summary>
        private void ButtonCancelPositionClick(object sender, EventArgs e)
        {
            _dialogCorrectPosition.Visibility = ViewStates.Invisible;
            _editButtons.Visibility = ViewStates.Invisible;
            if (_isEditing)
            {
                _redDotEditing.LayoutParameters = _startPointAfterMove;
            }
            _isEditing = false;
        }

        /// <summary>
        /// Loads the slider with the current point's level, posts the chosen position and opens the
        /// pain dialog to rate it.
        /// </summary>
        private void ButtonOKPositionClick(object sender, EventArgs e)
        {
            _dialogCorrectPosition.Visibility = ViewStates.Invisible;
            var currentLevel = EDPainScaleViewModel.ScaleData.PainPoint.Level;
            _painScaleSlider.Initialize(currentLevel);
            if (_painDotMoving)
            {
                _painDotMoving = false;
            }
            GetPainCoordinates();
            _painScaleDialog.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Turns the aimed pixel position into whole percentages of the visible body image,
        /// dropping fractions. Example: LeftMargin 150 + aim 25 = 175 on a 700 px wide image gives
        /// 0.25, posted as X 25. SetPainDots later turns these back into pixels.
        /// </summary>
        private void GetPainCoordinates()
        {
            var xPosition = _layoutParamsMovement.LeftMargin + _aimCorrectionX;
            var yPosition = _layoutParamsMovement.TopMargin + _aimCorrectionY;
            var width = _selectedImage.Width;
            var height = _selectedImage.Height;
            var percentX = ((float) xPosition/width);
            var percentY = ((float) yPosition/height);
            ((ICommand)EDPainScaleViewModel.CommandPostPosition).Execute(new PainPoint
            {
                X = (int) (percentX*100),
                Y = (int) (percentY*100)
            });
        }

        protected override void OnResume()
        {
            // Old subscriptions are disposed before subscribing again, so repeated resumes do not
            // stack handlers.
            if (_errorInteractionSubscription != null)
                _errorInteractionSubscription.Dispose();
            if (_endSubmitSubscription != null)
                _endSubmitSubscription.Dispose();
            if (_confirmInteractionSubscription != null)
                _confirmInteractionSubscription.Dispose();
            _errorInteractionSubscription =
                EDPainScaleViewModel.ErrorInteraction.WeakSubscribe(HandleError);
            _endSubmitSubscription =
                EDPainScaleViewModel.EndSubmit.WeakSubscribe(EndSubmit);
            _confirmInteractionSubscription =
                EDPainScaleViewModel.ConfirmInteraction.WeakSubscribe(HandleMessage);
            // Shows the body again on resume, so the picture matches the view model's sex and
            // index.
            ChangeBodyImage();
            base.OnResume();
        }

        /// <summary>
        /// Once the view model signals that the submit has ended, the dots are redrawn and the
        /// locator is reset.
        /// </summary>
        public void EndSubmit(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            ChangeState(PainScaleState.Submitted);
        }

        /// <summary>
        /// Removes every existing dot, then adds a 36×36 dot for each saved entry, converting
        /// percentages back to pixels with the last recorded body size. Example: X 25 with _width
        /// 700 gives a left margin of 175.
        /// </summary>
        private void SetPainDots()
        {
            ClearDots();
            foreach (var painDot in EDPainScaleViewModel.PainHistorial)
            {
                var img = new ImageView(this);
                var imgParameters = new FrameLayout.LayoutParams(36, 36);
                var xCoordinate = (int) (((painDot.X/100f)*_width));
                var yCoordinate = (int) (((painDot.Y/100f)*_height));
                imgParameters.LeftMargin = xCoordinate;
                imgParameters.TopMargin = yCoordinate;
                img.Background = Resources.GetDrawable(Resource.Drawable.small_red_dot);
                img.Tag = "Dot";
                this._layoutBody.AddView(img, imgParameters);
                // Each handler captures its own painDot, so a tap opens that entry. The tapped
                // view is remembered as the only dot Move can drag.
                img.Click += (s, e) =>
                {
                    if (!_isEditing)
                    {
                        RedDotClick(painDot);
                        _redDotEditing = (View) s;
                    }
                };
                img.Touch += TouchPainDot;
            }
            this._layoutBody.Invalidate();
        }

        /// <summary>
        /// In editing mode, only the remembered dot responds. Down stores its live params, which
        /// are mutated during the drag, plus a clone for cancel. Up raises the confirm bar. Outside
        /// editing mode, the touch handler takes the events, so a tap is turned into a click by
        /// hand on Up.
        /// </summary>
        private void TouchPainDot(object sender, View.TouchEventArgs e)
        {
            var currentView = ((View) sender);
            if (_isEditing)
            {
                if (currentView.Equals(_redDotEditing))
                {
                    _scrollView.RequestDisallowInterceptTouchEvent(true);
                    var me = e.Event;
                    switch (me.Action & MotionEventActions.Mask)
                    {
                        case MotionEventActions.Down:
                            this._layoutParamsMovement = (FrameLayout.LayoutParams) currentView.LayoutParameters;
                            this._startPointAfterMove = Clone((FrameLayout.LayoutParams) currentView.LayoutParameters);
                            MotionDown(e.Event, _layoutParamsMovement);
                            break;

                        case MotionEventActions.Up:
                            _painDotMoving = true;
                            MotionUp(currentView);
                            break;

                        case MotionEventActions.Move:
                            MotionMove(me, currentView, _layoutParamsMovement);
                            break;
                    }
                }
            }
            else
            {
                if (!_clickCalling && (e.Event.Action & MotionEventActions.Mask) == MotionEventActions.Up)
                {
                    currentView.CallOnClick();
                    _clickCalling = true;
                }
                if ((e.Event.Action & MotionEventActions.Mask) == MotionEventActions.Down)
                    _clickCalling = false;
            }
        }

        /// <summary>
        /// Makes the tapped entry the view model's current ScaleData, so the dialog and later
        /// update, delete or submit commands act on it.
        /// </summary>
        private void RedDotClick(PainScaleData painDot)
        {
            var level = painDot.PainPoint.Level;
            EDPainScaleViewModel.ScaleData = painDot;
            _painScaleDialog.Visibility = ViewStates.Visible;
            _editButtons.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Copies only size and left/top margins; other margins and gravity are not carried over.
        /// </summary>
        private FrameLayout.LayoutParams Clone(FrameLayout.LayoutParams layoutParams)
        {
            var clone = new FrameLayout.LayoutParams(layoutParams.Width, layoutParams.Height);
            clone.LeftMargin = layoutParams.LeftMargin;
            clone.TopMargin = layoutParams.TopMargin;
            return clone;
        }

        /// <summary>
        /// Searches the whole subtree for views tagged "Dot" and removes them from the body layout.
        /// </summary>
        private void ClearDots()
        {
            var allViews = this._layoutBody.GetDeepChildrenViews();
            var listDots = allViews.Where(x => x.Tag.TryToString() == "Dot");
            foreach (var dots in listDots)
            {
                this._layoutBody.RemoveView(dots);
            }
        }

        /// <summary>
        /// Sets the visibility of the dialogs for each step of the flow. Only Move turns editing
        /// on, and Deleted and Submitted also redraw the dots. Any other state value changes
        /// nothing.
        /// </summary>
        private void ChangeState(PainScaleState state)
        {
            if (state == PainScaleState.CorrectPosition)
            {
                _dialogCorrectPosition.Visibility = ViewStates.Visible;
                _dialogMove.Visibility = ViewStates.Invisible;
                _editButtons.Visibility = ViewStates.Invisible;
            }
            else if (state == PainScaleState.Move)
            {
                _dialogCorrectPosition.Visibility = ViewStates.Invisible;
                _dialogMove.Visibility = ViewStates.Visible;
                _painScaleDialog.Visibility = ViewStates.Invisible;
                _editButtons.Visibility = ViewStates.Invisible;
                _isEditing = true;
            }
            else if (state == PainScaleState.Deleted)
            {
                _painScaleDialog.Visibility = ViewStates.Invisible;
                _editButtons.Visibility = ViewStates.Invisible;
                SetPainDots();
            }
            else if (state == PainScaleState.Submitted)
            {
                _editButtons.Visibility = ViewStates.Invisible;
                SetPainDots();
                SetDefaultPositionLocator();
                UIUtils.HideKeyBoard(this, _editArea.WindowToken);
            }
        }

        /// <summary>
        /// Disposes each subscription and clears it, so later lifecycle calls see null.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_errorInteractionSubscription != null)
            {
                _errorInteractionSubscription.Dispose();
                _errorInteractionSubscription = null;
            }
            if (_endSubmitSubscription != null)
            {
                _endSubmitSubscription.Dispose();
                _endSubmitSubscription = null;
            }
            if (_confirmInteractionSubscription != null)
            {
                _confirmInteractionSubscription.Dispose();
                _confirmInteractionSubscription = null;
            }
            base.OnDestroy();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return base.OnTouchEvent(e);
        }
    }
}
