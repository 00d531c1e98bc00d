using Cirrious.CrossCore.Droid.Views;

namespace ObvaTec.Droid
{
    /// <summary>
    /// The view presenter that keeps the stack of the app's activities as they register.
    /// </summary>
    public interface ICarePresenter
    {
        IMvxEventSourceActivity TopActivity { get; }

        int ViewsCount { get; }

        void RegisterActivity(IMvxEventSourceActivity activity);
    }
}
