/*
 * Shows the early-detection wheel, which is a coloured wheel of categories next to a grid of the
 * selected category's elements. OnCreate inflates a phone or tablet layout and builds one
 * WheelElement per wheel item in the view model. Selecting a slice runs the view model's show
 * command and points the grid at that slice's selectable list. Each grid click recomputes the
 * monitor and urgency counts for the wheel's triage indicators. Confirm requests are handled only
 * between OnResume and OnPause, and a configuration change rebuilds the screen by running OnCreate
 * again.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Services;
using ObvaTec.Common.Utils;
using ObvaTec.Common.ViewModels;
using ObvaTec.Droid.Controls;
using ObvaTec.Droid.UI.Adapter;
using ObvaTec.Droid.UI.Measure;
using ObvaTec.Droid.Utils;
using Java.Lang;

namespace ObvaTec.Droid.UI.EarlyDetection
{
    [Activity(Label = "Fensabex Care", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar")]
    [MvxViewFor(typeof(EDWheelViewModel))]
    public class EDWheelView : BaseActivity
    {
        private IDisposable _confirmInteractionSubscription;
        private GridView _gridView;
        private WheelControl _wheelControl;

        protected EDWheelViewModel EDWheelViewModel { get { return ViewModel.GetCastViewModelSafely<EDWheelViewModel>(typeof(EDWheelViewModel)); } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.RegisterWithPresenter();
            if (this.IsPhone())
            {
                SetContentView(Resource.Layout.EarlyDetectionDxHealthDialogWheelPhone);
            }
            else
            {
                SetContentView(Resource.Layout.EarlyDetectionDxHealthDialogWheelTablet);
            }
            _gridView = FindViewById<GridView>(Resource.Id.gridView);
            _gridView.Adapter = new MvxWheelAdapter(this, (IMvxAndroidBindingContext)BindingContext, LayoutInflater);
            // Each wheel item becomes a slice with its colour, a TriangleDrawable drawn from its
            // colour, position and title, and an image looked up by drawable name.
            var wheelItems = EDWheelViewModel.ItemsWheel.Select(x => new WheelElement
            {
                SliceColor = x.SliceColor.ToAndroidColor(),
                SliceDrawable = new TriangleDrawable(this, x.SliceColor.ToAndroidColor(), x.Position, x.Title),
                Text = x.Title,
                ImageDrawable = x.SliceDrawable.GetDrawableByName()
            }).ToList();

            _wheelControl = FindViewById<WheelControl>(Resource.Id.wcMain);
            _wheelControl.WheelItems = wheelItems;
            _wheelControl.OnItemSelect += (s, e) =>
            {
                // The command runs first, and then the grid's source is switched to the selectable
                // list at the same position.
                EDWheelViewModel.CommandShowElements.Execute(e.Position);
                ((MvxWheelAdapter)_gridView.Adapter).ItemsSource = EDWheelViewModel.WheelSelectable[e.Position];
            };
            _gridView.ItemClick += GridViewItemClick;
        }

        protected override void OnResume()
        {
            _confirmInteractionSubscription = EDWheelViewModel.ConfirmInteraction.WeakSubscribe(HandleMessage);
            base.OnResume();
        }

        protected override void OnPause()
        {
            // Clearing the field after disposing stops a second pause from disposing the same
            // subscription again.
            if (_confirmInteractionSubscription != null)
            {
                _confirmInteractionSubscription.Dispose();
                _confirmInteractionSubscription = null;
            }
            base.OnPause();
        }

        private void GridViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = EDWheelViewModel.Position;
            // Reads the slice at the view model's stored Position, not at the grid position that
            // was clicked.
            var itemElements = EDWheelViewModel.ItemsWheel[EDWheelViewModel.Position].Items;
            // Level 1 counts toward monitor and level 2 toward urgency, and other levels are not
            // counted. For example, items with levels 0, 1, 2 and 1 give the wheel 2 and 1.
            int countMonitor = itemElements.Where(x => x.AttentionLevel == 1).Count();
            int countUrgency = itemElements.Where(x => x.AttentionLevel == 2).Count();
            _wheelControl.UpdateTriageIndicators(countMonitor, countUrgency);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            // Because orientation and screen-size changes are declared on the activity, Android
            // calls this method instead of recreating the activity. Running OnCreate with null
            // state registers with the presenter again, re-inflates the layout for the new
            // configuration and attaches a fresh adapter and fresh handlers to the new views.
            OnCreate(null);
            base.OnConfigurationChanged(newConfig);
        }

    }
}
