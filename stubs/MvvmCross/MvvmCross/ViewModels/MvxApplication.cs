// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): the application object and its start. Own code written from the callers.
using Cirrious.CrossCore;

namespace Cirrious.MvvmCross.ViewModels
{
	/// <summary>The app: set up by Initialize; it also names the locator for each view model request.</summary>
	public interface IMvxApplication : IMvxViewModelLocatorCollection
	{
		void Initialize();
	}

	public abstract class MvxApplication : IMvxApplication
	{
		private IMvxViewModelLocator _defaultLocator;

		public virtual void Initialize()
		{
		}

		public virtual IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request)
		{
			return _defaultLocator ?? (_defaultLocator = CreateDefaultViewModelLocator());
		}

		protected virtual IMvxViewModelLocator CreateDefaultViewModelLocator()
		{
			return new MvxDefaultViewModelLocator();
		}

		protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
		{
			RegisterAppStart(new MvxAppStart<TViewModel>());
		}

		protected void RegisterAppStart(IMvxAppStart appStart)
		{
			Mvx.RegisterSingleton(appStart);
		}
	}

	public interface IMvxAppStart
	{
		void Start(object hint = null);
	}

	/// <summary>Shows the first view model (the hint is not used); calling Start again navigates there again.</summary>
	public class MvxAppStart<TViewModel> : MvxNavigatingObject, IMvxAppStart where TViewModel : IMvxViewModel
	{
		public void Start(object hint = null)
		{
			ShowViewModel<TViewModel>();
		}
	}
}
