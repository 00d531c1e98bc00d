/*
 * Android activity for AttentionCitizenListViewModel. In OnCreate it applies the theme, registers
 * with the presenter, inflates its layout and weakly subscribes HandleMessage to the view model's
 * confirm interaction. On every resume it runs the view model's resume command.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Confirm;
using ObvaTec.Common.ViewModels;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid
{
    [MvxViewFor(typeof(AttentionCitizenListViewModel))]
    [Activity(Label = "Fensabex Care", NoHistory = false, Theme = "@android:style/Theme.Black.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AttentionCitizenListView : ObvaTec.Droid.UI.BaseActivity
    {
        #region variables

        /// <summary>
        /// Keeps the token returned by the weak subscription made in OnCreate.
        /// </summary>
        private IDisposable _confirmInteractionSubscription;

        #endregion

        #region Properties

        protected AttentionCitizenListViewModel AttentionCitizenListViewModel
        {
            get
            {
                return ViewModel.GetCastViewModelSafely<AttentionCitizenListViewModel>(typeof(AttentionCitizenListViewModel));
            }
        }

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            // The theme has to be set before base.OnCreate and before any view is inflated, or
            // Android ignores it for this activity.
            ThemeHelper.ChooseTheme(this);

            base.OnCreate(bundle);

            this.RegisterWithPresenter();

            SetContentView(Resource.Layout.AttentionCitizenListView);

            // This runs after base.OnCreate so that the bound view model can be reached through
            // the property above.
            _confirmInteractionSubscription =
                  AttentionCitizenListViewModel.ConfirmInteraction.WeakSubscribe(HandleMessage);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #region Navigation
        protected override void OnResume()
        {
            // The resume command runs before base.OnResume, so the view model refreshes first.
            AttentionCitizenListViewModel.CommandOnResume.Execute();
            base.OnResume();
        }
        #endregion Navigation


    }
}
