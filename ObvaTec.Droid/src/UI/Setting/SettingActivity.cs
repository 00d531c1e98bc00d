/*
 * Hosts the main settings screen. It shows the view_setting layout with the app version and routes
 * the view model's error, confirm and detail interactions to AlertView dialogs. It also lets the
 * user edit the update interval: tapping the wheel area opens a dialog with an hours wheel (0–24)
 * and a minutes wheel (0–59), preset from SettingsViewModel.UpdateInterval, and OK writes the
 * chosen values back to that property. Unlike the domain and language screens it is not declared
 * NoHistory, so it stays in the back stack when another screen opens above it. Dispose ends the
 * three subscriptions.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.Interaction.Detail;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.UI.Utils;
using Android.Widget.Wheel;
using Android.Widget.Wheel.Adapters;
using System.Timers;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Utils;



namespace ObvaTec.Droid.UI.Setting
{
    
    [MvxViewFor(typeof(SettingsViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SettingActivity : BaseActivity
    {
        #region Properties
        //presenter
        protected SettingsViewModel SettingsViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<SettingsViewModel>(typeof(SettingsViewModel)); }
        }
        #endregion Properties

        #region Variables

        IDisposable _errorSubscription;
        IDisposable _confirmSubscription;
        IDisposable _detailSubscription;

        #endregion Variables

        #region Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RegisterWithPresenter();

            Title = "Settings".Local();
            
            SetContentView(Resource.Layout.view_setting);

            _errorSubscription = SettingsViewModel.ErrorInteraction.WeakSubscribe(ErrorToShow);
            _confirmSubscription = SettingsViewModel.Confirm.WeakSubscribe(Confirm);
            _detailSubscription = SettingsViewModel.Detail.WeakSubscribe(Detail);
            
            // Flag 0 asks for no extra package data, because only VersionName and VersionCode are
            // read. A name of "2.1" and a code of 7 fill the localized format as "Version 2.1
            // (7)".
            var packageInfo = PackageManager.GetPackageInfo(PackageName, 0);
            var version = packageInfo.VersionName;
            var build = packageInfo.VersionCode;
            var textView = (Android.Widget.TextView)FindViewById(Resource.Id.Version);
            textView.Text = "Version {0} ({1})".Local(version, build);
            // Orientation and screen-size changes are declared as handled by the activity, so
            // rotating keeps this activity and its click handler instead of recreating them.
            FindViewById(Resource.Id.layout_wheel).Click += ButtonIntervalOnClick;
        }

        private void CollapseClick(object sender, EventArgs e)
        {
            var imageView = (ImageView) sender;

            // Cycles the arrow: a null tag or "Open" shows the up arrow and stores "Close", while
            // any other tag shows the down arrow and stores "Open".
            if (imageView.Tag == null)
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_up);
                imageView.Tag = "Close";
            }
            else if (imageView.Tag.ToString() == "Open")
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_up);
                imageView.Tag = "Close";
            }
            else
            {
                imageView.Background = Resources.GetDrawable(Resource.Drawable.Arrow_down);
                imageView.Tag = "Open";
            }

        }

        private void Confirm(object sender, MvxValueEventArgs<ConfirmMessage> e)
        {
            
            // Only the confirm callback is passed on, so any cancel callback carried by the
            // message does not reach the dialog.
            AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "Yes".Local(), "No".Local(), e.Value.OnConfirmAction);
            
        }
        
        private void ButtonIntervalOnClick(object sender, EventArgs eventArgs)
        {
            LinearLayout lay = (LinearLayout)this.BindingInflate(Resource.Layout.view_wheels, null);
            // Each wheel item's index equals its label, so a selected index can be used directly
            // as hours or minutes.
            var lViewH = InitWheelView(lay, Resource.Id.lWheel, 25);
            var lViewM = InitWheelView(lay, Resource.Id.rWheel, 60);

            // An interval of 1 h 30 min has TotalHours 1.5, which is floored to 1, and Minutes 30,
            // so the wheels start at 1 and 30.
            lViewH.SetCurrentItem((int)Math.Floor(SettingsViewModel.UpdateInterval.TotalHours));//TotalHours ma hodnotu ako DOUBLE, takze treba orezat
            lViewM.SetCurrentItem(SettingsViewModel.UpdateInterval.Minutes);

            // Create returns the dialog itself, so the button lambdas below can dismiss or cancel
            // that same instance.
            var builder = new AlertDialog.Builder(this).Create();

            builder.SetIcon(null);
            builder.SetTitle("Update_Interval".Local());
            
            builder.SetView(lay);
            // SetButton attaches the positive button and SetButton2 the negative one.
            builder.SetButton("Ok".Local(), (s, e) =>
            {
                builder.Dismiss();
                // Wheel positions 2 and 15 give 2 h + 15 min = 02:15:00, which replaces
                // UpdateInterval. The wheels are still readable after Dismiss because the lambda
                // holds their references.
                var timeSpan = TimeSpan.FromHours(lViewH.GetCurrentItem()) + TimeSpan.FromMinutes(lViewM.GetCurrentItem());
                SettingsViewModel.UpdateInterval = timeSpan;
            });
            // Cancel closes the dialog and leaves UpdateInterval unchanged.
            builder.SetButton2("Cancel".Local(), (s, e) => { builder.Cancel(); });
            builder.Show();
            
        }

        private WheelView InitWheelView(View view, int resourceId , int max)
        {
                
            WheelView wheelView = view.FindViewById<WheelView>(resourceId);
            // Five rows of the wheel are visible at once.
            wheelView.SetVisibleItems(5);

            // The labels run from "0" to max − 1, so max 25 gives hours 0–24 and max 60 gives
            // minutes 0–59.
            string[] array = new string[max];
            for (int i = 0; i < max; i++)
            {
                array[i] = i.ToString();
            }
            
            ArrayWheelAdapter<string> adapter = new ArrayWheelAdapter<string>(this, array);
            adapter.TextColor = Color.Black;
            wheelView.SetViewAdapter(adapter);
            return wheelView;
        }

        private void ErrorToShow(object sender, MvxValueEventArgs<ErrorMessage> e)
        {
            AlertView.Show(e.Value.Title, e.Value.Contents, "Close".Local(), e.Value.OnFinishAction);
        }

        private void Detail(object sender, MvxValueEventArgs<DetailMessage> e)
        {
            // The detail dialog gets no message body, and its confirm callback takes a string.
            AlertView.ShowDetail(e.Value.Title, e.Value.YesButtonText, e.Value.NoButtonText, e.Value.OnConfirmAction, e.Value.OnCancelAction);
        }




        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_errorSubscription != null)
                    _errorSubscription.Dispose();
                if (_confirmSubscription != null)
                    _confirmSubscription.Dispose();
                if (_detailSubscription != null)
                    _detailSubscription.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Override Methods
    }
}
