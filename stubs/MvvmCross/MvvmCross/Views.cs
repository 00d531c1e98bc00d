// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Views): the view contract and the dispatcher that navigation goes through. Own code written from the callers.
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Views
{
	public interface IMvxView
	{
		object DataContext { get; set; }
		IMvxViewModel ViewModel { get; set; }
	}

	/// <summary>
	/// Registered in IoC by the platform; MvxNavigatingObject calls it on the main thread to hand requests, hints
	/// and closes to the presenter.
	/// </summary>
	public interface IMvxViewDispatcher
	{
		bool ShowViewModel(MvxViewModelRequest request);
		bool ChangePresentation(MvxPresentationHint hint);
		bool Close(IMvxViewModel viewModel);
	}
}
