/*
 * Hosts the language-picking screen. It applies a theme, shows the language layout, and routes the
 * view model's error and progress interactions to handlers, with progress shown as an AlertView
 * dialog. Each resume runs the view model's resume command, and OnDestroy disposes both
 * subscriptions.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.Interaction.Progress;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.Utils;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Common.Services;
using ObvaTec.Droid.Utils;

namespace ObvaTec.Droid.UI.Setting
{
    [MvxViewFor(typeof(PickLanguageViewModel))]
    [Activity(Label = "Fensabex Care", Theme = "@android:style/Theme.Black.NoTitleBar", NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PickLanguageActivity : BaseActivity
    {
        #region Properties
        
        protected PickLanguageViewModel PickLanguageViewModel
        {
            get { return ViewModel.GetCastViewModelSafely<PickLanguageViewModel>(typeof(PickLanguageViewModel)); }
        }
        #endregion Properties

        #region Variable

        IDisposable _errorInteractionSubscription;
        IDisposable _progressInteractionSubscription;

        #endregion Variable

        #region Activity Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            // The theme is chosen before base.OnCreate and SetContentView, because a theme set
            // after the views are inflated does not restyle them.
            ThemeHelper.ChooseTheme(this);
            base.OnCreate(bundle);
            this.RegisterWithPresenter();
            Title = "app_name".Local();
            SetContentView(Resource.Layout.view_ask_language);
            _errorInteractionSubscription = PickLanguageViewModel.ErrorInteraction.WeakSubscribe(HandleError);

            // The lambda switches to the UI thread before touching the dialog. The maximum is
            // fixed at 100.
            _progressInteractionSubscription = PickLanguageViewModel.ProgressInteraction.WeakSubscribe((s, e) =>  RunOnUiThread(() => AlertView.ShowProgress(e.Value.Title, e.Value.Progress, 100, e.Value.CancelAction)));

        }
        
        protected override void OnResume()
        {

            // The command runs before base.OnResume, on every resume including the first one after
            // creation.
            PickLanguageViewModel.CommandOnResume.Execute();

            base.OnResume();
        }

        protected override void OnDestroy()
        {
            if (_errorInteractionSubscription != null)
            {
                // Setting each field to null after disposing means a later pass through OnDestroy
                // skips it.
                _errorInteractionSubscription.Dispose();
                _errorInteractionSubscription = null;
            }
            if (_progressInteractionSubscription != null)
            {
                _progressInteractionSubscription.Dispose();
                _progressInteractionSubscription = null;
            }
            base.OnDestroy();
        }
        

        #endregion Activity Override Methods
    }
}
