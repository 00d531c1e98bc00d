/*
 * Base fragment for one wizard step that takes a ready view model and a layout id. It shows that
 * view model's errors as alerts, inflates the layout with bindings, and tells IVisibleAware view
 * models when the step is shown or hidden.
 */
using Java.Lang;
using Android.Views;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore.Core;
using ObvaTec.Common.Interaction;
using ObvaTec.Common.Interaction.Error;
using ObvaTec.Common.ViewModels;
using ObvaTec.Common.ViewModels.Questions;
using ObvaTec.Droid.UI.Utils;
using ObvaTec.Droid.Controls;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid.UI.Measure
{
	public abstract class BaseWizardStep : MvxWizardStep
	{
		private int _layoutId;

		protected int LayoutId
		{
			get { return _layoutId; }
			set { _layoutId = value; } 
		}

		protected BaseWizardStep() : base()
		{
		}

		/// <summary>
		/// The view model is passed in rather than created. Its ErrorInteraction is subscribed only
		/// when it derives from BaseViewModel.
		/// </summary>
		protected BaseWizardStep(IMvxViewModel cachedViewModel, int layoutId) : base()
		{
			ViewModel = cachedViewModel;	
			_layoutId = layoutId;

			var baseVm = cachedViewModel as BaseViewModel;
			if (baseVm != null)
			{
				baseVm.ErrorInteraction.WeakSubscribe(HandleError);
			}
		}

		private void HandleError(object sender, MvxValueEventArgs<ErrorMessage> e)
		{
			// With a cancel action the alert offers a retry or a different server; otherwise one
			// Close button runs the finish action.
			if (e.Value.OnCancelAction != null)
            {
                AlertView.ShowYesNo(e.Value.Title, e.Value.Contents, "tryagain".Local(), "newserver".Local(), e.Value.OnFinishAction, e.Value.OnCancelAction);
            }
            else
            {
                AlertView.Show(e.Value.Title, e.Value.Contents, "Close".Local(), e.Value.OnFinishAction);
            }
		}

		public override View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

            // No container is passed, so the view is inflated unattached and returned for the
            // fragment host to place. Any next_button in the layout is hidden.
            var view = this.BindingInflate(_layoutId, null);
            var nextButton = view.FindViewById<ViewGroup>(Resource.Id.next_button);
            if (nextButton != null)
                nextButton.Visibility = ViewStates.Gone;
            return view;
		}

		public override bool IsDone ()
		{
			return false;
		}

        /// <summary>
        /// Visibility is reported before pausing and after resuming, matching the activity's
        /// handling.
        /// </summary>
        public override void OnPause()
        {
            OnVisible(false);
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
            OnVisible(true);
        }

        private void OnVisible(bool isVisible)
        {
            var vm = ViewModel as IVisibleAware;
            if (vm != null) vm.IsVisible(isVisible);
        }
    }
}
