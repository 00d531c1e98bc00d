/*
 * Base for activities that tell their view model whether the screen is visible. OnResume reports
 * true after the base resume, and OnPause reports false before the base pause. View models that do
 * not implement IVisibleAware are skipped.
 */
namespace ObvaTec.Droid.UI.Health
{
    using Android.App;
    using Android.Content.PM;
    using Android.Views;

    using Cirrious.MvvmCross.ViewModels;

    using ObvaTec.Common.Services;
    using ObvaTec.Common.ViewModels.Questions;

    public abstract class BaseVisibleActivity : BaseActivity
    {
        protected override void OnPause()
        {
            this.OnVisible(false);

            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            this.OnVisible(true);
        }

        private void OnVisible(bool isVisible)
        {
            var result = this.ViewModel as IVisibleAware;
            // A failed cast gives null, so view models without IVisibleAware get no call.
            if (result != null)
            {
                result.IsVisible(isVisible);
            }
        }
    }
}
