// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid.Fragging): the fragment activity, fragments and dialog fragments on the support library, with their binding context and event-source events. Own code written from the callers.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using SupportFragment = Android.Support.V4.App.Fragment;

namespace Cirrious.MvvmCross.Droid.Fragging
{
	public class MvxCreateViewParameters
	{
		public MvxCreateViewParameters(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Inflater = inflater;
			Container = container;
			SavedInstanceState = savedInstanceState;
		}

		public LayoutInflater Inflater { get; private set; }
		public ViewGroup Container { get; private set; }
		public Bundle SavedInstanceState { get; private set; }
	}

	/// <summary>A support FragmentActivity that is an Mvx view, like MvxActivity.</summary>
	public class MvxFragmentActivity : Android.Support.V4.App.FragmentActivity, IMvxAndroidView, IMvxEventSourceActivity
	{
		public MvxFragmentActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
			this.AddEventListeners();
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}

		public IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet()
		{
		}

		public void MvxInternalStartActivityForResult(Intent intent, int requestCode)
		{
			StartActivityForResult(intent, requestCode);
		}

		public override void SetContentView(int layoutResId)
		{
			SetContentView(this.BindingInflate(layoutResId, null));
		}

		public event EventHandler DisposeCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		public event EventHandler DestroyCalled;
		public event EventHandler<MvxValueEventArgs<Intent>> NewIntentCalled;
		public event EventHandler ResumeCalled;
		public event EventHandler PauseCalled;
		public event EventHandler StartCalled;
		public event EventHandler RestartCalled;
		public event EventHandler StopCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
		public event EventHandler<MvxValueEventArgs<MvxStartActivityForResultParameters>> StartActivityForResultCalled;
		public event EventHandler<MvxValueEventArgs<MvxActivityResultParameters>> ActivityResultCalled;

		protected override void OnCreate(Bundle bundle)
		{
			this.Raise(CreateWillBeCalled, bundle);
			base.OnCreate(bundle);
			this.Raise(CreateCalled, bundle);
		}

		protected override void OnDestroy()
		{
			this.Raise(DestroyCalled);
			base.OnDestroy();
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			this.Raise(NewIntentCalled, intent);
		}

		protected override void OnResume()
		{
			base.OnResume();
			this.Raise(ResumeCalled);
		}

		protected override void OnPause()
		{
			this.Raise(PauseCalled);
			base.OnPause();
		}

		protected override void OnStart()
		{
			base.OnStart();
			this.Raise(StartCalled);
		}

		protected override void OnRestart()
		{
			base.OnRestart();
			this.Raise(RestartCalled);
		}

		protected override void OnStop()
		{
			this.Raise(StopCalled);
			base.OnStop();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			this.Raise(SaveInstanceStateCalled, outState);
			base.OnSaveInstanceState(outState);
		}

		public override void StartActivityForResult(Intent intent, int requestCode)
		{
			this.Raise(StartActivityForResultCalled, new MvxStartActivityForResultParameters(intent, requestCode));
			base.StartActivityForResult(intent, requestCode);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			this.Raise(ActivityResultCalled, new MvxActivityResultParameters(requestCode, resultCode, data));
			base.OnActivityResult(requestCode, resultCode, data);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.Raise(DisposeCalled);
			base.Dispose(disposing);
		}
	}
}

namespace Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource
{
	public interface IMvxEventSourceFragment
	{
		event EventHandler<MvxValueEventArgs<Activity>> AttachCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		event EventHandler<MvxValueEventArgs<MvxCreateViewParameters>> CreateViewCalled;
		event EventHandler StartCalled;
		event EventHandler ResumeCalled;
		event EventHandler PauseCalled;
		event EventHandler StopCalled;
		event EventHandler DestroyViewCalled;
		event EventHandler DestroyCalled;
		event EventHandler DetachCalled;
		event EventHandler DisposeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
	}
}

namespace Cirrious.MvvmCross.Droid.Fragging.Fragments
{
	public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
	{
	}

	/// <summary>
	/// A fragment's view model is given to it (DataContext); its binding context is made when its view is created, and its
	/// bindings are cleared when the view is destroyed.
	/// </summary>
	public static class MvxFragmentExtensionMethods
	{
		public static void AddEventListeners(this IMvxFragmentView fragment)
		{
			var source = fragment as IMvxEventSourceFragment;
			if (source == null)
				throw new InvalidOperationException("AddEventListeners needs a fragment that is an IMvxEventSourceFragment: " + fragment.GetType().Name);
			source.CreateViewCalled += (s, e) =>
			{
				var context = e.Value.Inflater != null ? e.Value.Inflater.Context : ((SupportFragment)fragment).Activity;
				if (fragment.BindingContext == null)
					fragment.BindingContext = new MvxAndroidBindingContext(context, fragment, fragment.DataContext);
			};
			source.DestroyViewCalled += (s, e) => fragment.ClearAllBindings();
			source.DisposeCalled += (s, e) => fragment.ClearAllBindings();
		}

		public static void EnsureBindingContextSet(this IMvxFragmentView fragment, Bundle savedInstanceState)
		{
			if (fragment.BindingContext == null)
				fragment.BindingContext = new MvxAndroidBindingContext(((SupportFragment)fragment).Activity, fragment, fragment.DataContext);
		}
	}

	/// <summary>A support fragment that is an Mvx view; its view model is given to it.</summary>
	public class MvxFragment : SupportFragment, IMvxFragmentView, IMvxEventSourceFragment
	{
		private object _dataContext;

		public MvxFragment()
		{
			this.AddEventListeners();
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext != null ? BindingContext.DataContext : _dataContext; }
			set
			{
				_dataContext = value;
				if (BindingContext != null)
					BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set { DataContext = value; }
		}

		public event EventHandler<MvxValueEventArgs<Activity>> AttachCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		public event EventHandler<MvxValueEventArgs<MvxCreateViewParameters>> CreateViewCalled;
		public event EventHandler StartCalled;
		public event EventHandler ResumeCalled;
		public event EventHandler PauseCalled;
		public event EventHandler StopCalled;
		public event EventHandler DestroyViewCalled;
		public event EventHandler DestroyCalled;
		public event EventHandler DetachCalled;
		public event EventHandler DisposeCalled;
		public event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;

		public override void OnAttach(Activity activity)
		{
			this.Raise(AttachCalled, activity);
			base.OnAttach(activity);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			this.Raise(CreateWillBeCalled, savedInstanceState);
			base.OnCreate(savedInstanceState);
			this.Raise(CreateCalled, savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.Raise(CreateViewCalled, new MvxCreateViewParameters(inflater, container, savedInstanceState));
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnStart()
		{
			base.OnStart();
			this.Raise(StartCalled);
		}

		public override void OnResume()
		{
			base.OnResume();
			this.Raise(ResumeCalled);
		}

		public override void OnPause()
		{
			this.Raise(PauseCalled);
			base.OnPause();
		}

		public override void OnStop()
		{
			this.Raise(StopCalled);
			base.OnStop();
		}

		public override void OnDestroyView()
		{
			this.Raise(DestroyViewCalled);
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			this.Raise(DestroyCalled);
			base.OnDestroy();
		}

		public override void OnDetach()
		{
			this.Raise(DetachCalled);
			base.OnDetach();
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			this.Raise(SaveInstanceStateCalled, outState);
			base.OnSaveInstanceState(outState);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.Raise(DisposeCalled);
			base.Dispose(disposing);
		}
	}

	/// <summary>A support dialog fragment that is an Mvx view; OnCreateDialog calls EnsureBindingContextSet before binding.</summary>
	public class MvxDialogFragment : Android.Support.V4.App.DialogFragment, IMvxFragmentView
	{
		private object _dataContext;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext != null ? BindingContext.DataContext : _dataContext; }
			set
			{
				_dataContext = value;
				if (BindingContext != null)
					BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set { DataContext = value; }
		}

		public void EnsureBindingContextSet(Bundle savedState)
		{
			MvxFragmentExtensionMethods.EnsureBindingContextSet(this, savedState);
		}

		/// <summary>
		/// Clearing bindings here is this stub's own step, because this dialog fragment raises no
		/// lifecycle events and adds no listeners. Nothing else clears its bindings, and no binding
		/// context exists until EnsureBindingContextSet is called. MvvmCross's MvxDialogFragment is
		/// an event-source dialog fragment that is wired up through its event listeners like
		/// MvxFragment.
		/// </summary>
		public override void OnDestroyView()
		{
			this.ClearAllBindings();
			base.OnDestroyView();
		}
	}
}
