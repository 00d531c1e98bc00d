// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid.Views): activities with their view model, the lifecycle adapter, the request/intent round trip, the views lookup and the presenter. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Droid.Views
{
	public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner
	{
		void MvxInternalStartActivityForResult(Intent intent, int requestCode);
	}

	public interface IMvxAndroidViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
		void Close(IMvxViewModel viewModel);
	}

	/// <summary>
	/// Empty in this stub. In MvvmCross this interface declares Cache, which keeps a view model
	/// against a bundle, and GetAndClear, which hands it back once.
	/// </summary>
	public interface IMvxSingleViewModelCache
	{
	}

	public class MvxSingleViewModelCache : IMvxSingleViewModelCache
	{
	}

	public class MvxActivity : Activity, IMvxAndroidView, IMvxEventSourceActivity
	{
		public MvxActivity()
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

	public class MvxTabActivity : TabActivity, IMvxAndroidView, IMvxEventSourceActivity
	{
		public MvxTabActivity()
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

	/// <summary>The launcher: runs the app's Setup once, shows its layout, and on the first resume starts the app (IMvxAppStart.Start()).</summary>
	public abstract class MvxSplashScreenActivity : MvxActivity
	{
		private readonly int _resourceId;

		protected MvxSplashScreenActivity(int resourceId = 0)
		{
			_resourceId = resourceId;
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Setup runs here synchronously on the UI thread, before base.OnCreate. MvvmCross's
			// splash screen first calls base.OnCreate and sets the layout, then runs setup on a
			// background thread and starts the app when that completes.
			MvxAndroidSetupSingleton.EnsureInitialized(ApplicationContext ?? this, GetType().Assembly);
			base.OnCreate(bundle);
			if (_resourceId != 0)
				SetContentView(_resourceId);
		}

		protected override void OnResume()
		{
			base.OnResume();
			MvxAndroidSetupSingleton.TriggerFirstNavigate();
		}
	}

	/// <summary>
	/// What every Mvx activity does through its event-source events: report the lifecycle to the lifetime listener, load the
	/// view model from the launching intent when creation starts, pass activity results to the intent-result sink, and
	/// clear the bindings on destroy.
	/// </summary>
	public static class MvxAndroidViewExtensions
	{
		public static void AddEventListeners(this IMvxAndroidView view)
		{
			var source = view as IMvxEventSourceActivity;
			var activity = view as Activity;
			if (source == null || activity == null)
				throw new InvalidOperationException("AddEventListeners needs an Activity that is an IMvxEventSourceActivity: " + view.GetType().Name);
			// In MvvmCross, creating any view first makes sure the setup has run. Creation here
			// runs no setup, so it relies on MvxSplashScreenActivity or other code having done so.
			source.CreateWillBeCalled += (s, e) =>
			{
				Listen(l => l.OnCreate(activity));
				if (view.ViewModel == null)
					view.ViewModel = MvxAndroidViewModelRequests.Load(activity.Intent, e.Value, view.GetType());
			};
			source.StartCalled += (s, e) => Listen(l => l.OnStart(activity));
			source.RestartCalled += (s, e) => Listen(l => l.OnRestart(activity));
			source.ResumeCalled += (s, e) => Listen(l => l.OnResume(activity));
			source.PauseCalled += (s, e) => Listen(l => l.OnPause(activity));
			source.StopCalled += (s, e) => Listen(l => l.OnStop(activity));
			source.NewIntentCalled += (s, e) => Listen(l => l.OnViewNewIntent(activity));
			source.DestroyCalled += (s, e) =>
			{
				Listen(l => l.OnDestroy(activity));
				view.ClearAllBindings();
			};
			source.DisposeCalled += (s, e) => view.ClearAllBindings();
			source.ActivityResultCalled += (s, e) =>
			{
				IMvxIntentResultSink sink;
				if (Mvx.TryResolve(out sink))
					sink.OnResult(new MvxIntentResultEventArgs(e.Value.RequestCode, e.Value.ResultCode, e.Value.Data));
			};
		}

		private static void Listen(Action<IMvxAndroidActivityLifetimeListener> call)
		{
			IMvxAndroidActivityLifetimeListener listener;
			if (Mvx.TryResolve(out listener))
				call(listener);
		}
	}

	/// <summary>
	/// Requests travel in the intent's extras as one text value; an intent without one (the launcher) gets the view
	/// model its view type names, or the null view model.
	/// </summary>
	public static class MvxAndroidViewModelRequests
	{
		public const string ExtraName = "MvxLaunchData";

		/// <summary>
		/// MvvmCross stores JSON from its navigation serializer under this extra. This stub writes
		/// its own escaped key=value text joined by '&amp;', and Deserialize reads only that text.
		/// </summary>
		public static string Serialize(MvxViewModelRequest request)
		{
			var parts = new List<string>
			{
				"vm=" + Uri.EscapeDataString(request.ViewModelType.AssemblyQualifiedName),
				"by=" + (request.RequestedBy == null ? MvxRequestedByType.Unknown : request.RequestedBy.Type)
			};
			foreach (var pair in request.ParameterValues ?? new Dictionary<string, string>())
				parts.Add("p." + Uri.EscapeDataString(pair.Key) + (pair.Value == null ? "" : "=" + Uri.EscapeDataString(pair.Value)));
			foreach (var pair in request.PresentationValues ?? new Dictionary<string, string>())
				parts.Add("s." + Uri.EscapeDataString(pair.Key) + (pair.Value == null ? "" : "=" + Uri.EscapeDataString(pair.Value)));
			return string.Join("&", parts);
		}

		public static MvxViewModelRequest Deserialize(string text)
		{
			var request = new MvxViewModelRequest();
			foreach (var part in text.Split('&'))
			{
				var equals = part.IndexOf('=');
				var key = Uri.UnescapeDataString(equals < 0 ? part : part.Substring(0, equals));
				var value = equals < 0 ? null : Uri.UnescapeDataString(part.Substring(equals + 1));
				if (key == "vm")
					request.ViewModelType = Type.GetType(value, true);
				else if (key == "by")
					request.RequestedBy = new MvxRequestedBy((MvxRequestedByType)Enum.Parse(typeof(MvxRequestedByType), value));
				else if (key.StartsWith("p."))
					request.ParameterValues[key.Substring(2)] = value;
				else if (key.StartsWith("s."))
					request.PresentationValues[key.Substring(2)] = value;
			}
			return request;
		}

		public static MvxViewModelRequest RequestFor(Intent intent, Type viewType)
		{
			var text = intent == null ? null : intent.GetStringExtra(ExtraName);
			if (text != null)
				return Deserialize(text);
			MvxAndroidViewsContainer container;
			var viewModelType = Mvx.TryResolve(out container) ? container.GetViewModelType(viewType) : null;
			return new MvxViewModelRequest(viewModelType ?? typeof(MvxNullViewModel), null, null, MvxRequestedBy.Unknown);
		}

		public static IMvxViewModel Load(Intent intent, Bundle savedState, Type viewType)
		{
			var request = RequestFor(intent, viewType);
			if (request.ViewModelType == typeof(MvxNullViewModel))
				return new MvxNullViewModel();
			// The savedState argument is ignored and the loader gets null, so a recreated
			// activity's view model is built from the request alone. MvvmCross passes the bundle's
			// saved state to the loader.
			return Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
		}
	}

	/// <summary>View model type to view type: [MvxViewFor] on the app's views, else the name (FooView or FooActivity shows FooViewModel).</summary>
	public class MvxAndroidViewsContainer
	{
		private readonly Dictionary<Type, Type> _viewsByViewModel = new Dictionary<Type, Type>();
		private readonly Dictionary<Type, Type> _viewModelsByView = new Dictionary<Type, Type>();

		public void Fill(IEnumerable<Assembly> viewAssemblies, IEnumerable<Assembly> viewModelAssemblies)
		{
			var viewModels = viewModelAssemblies.Distinct().SelectMany(SafeTypes)
				.Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract)
				.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
			var views = viewAssemblies.Distinct().SelectMany(SafeTypes)
				.Where(t => !t.IsAbstract && !t.ContainsGenericParameters && (typeof(Activity).IsAssignableFrom(t) || typeof(IMvxView).IsAssignableFrom(t)))
				.ToList();
			foreach (var view in views)
			{
				var attribute = view.GetCustomAttribute<MvxViewForAttribute>(false);
				if (attribute != null)
					Add(attribute.ViewModel, view, true);
			}
			foreach (var view in views.Where(v => !_viewModelsByView.ContainsKey(v)))
			{
				foreach (var suffix in new[] { "View", "Activity" })
				{
					Type viewModel;
					if (view.Name.EndsWith(suffix) && viewModels.TryGetValue(view.Name.Substring(0, view.Name.Length - suffix.Length) + "ViewModel", out viewModel))
					{
						Add(viewModel, view, false);
						break;
					}
				}
			}
		}

		private void Add(Type viewModel, Type view, bool replace)
		{
			if (replace || !_viewsByViewModel.ContainsKey(viewModel))
				_viewsByViewModel[viewModel] = view;
			_viewModelsByView[view] = viewModel;
		}

		private static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		public Type GetViewType(Type viewModelType)
		{
			Type view;
			if (viewModelType != null && _viewsByViewModel.TryGetValue(viewModelType, out view))
				return view;
			throw new Cirrious.CrossCore.Exceptions.MvxException("No view found for view model {0}", viewModelType == null ? "null" : viewModelType.FullName);
		}

		public Type GetViewModelType(Type viewType)
		{
			Type viewModel;
			return viewType != null && _viewModelsByView.TryGetValue(viewType, out viewModel) ? viewModel : null;
		}
	}

	/// <summary>Shows a request as an intent for its view, started from the top activity; closes by finishing the view's activity.</summary>
	public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
	{
		protected Activity Activity
		{
			get
			{
				IMvxAndroidCurrentTopActivity top;
				return Mvx.TryResolve(out top) ? top.Activity : null;
			}
		}

		public virtual void Show(MvxViewModelRequest request)
		{
			Show(CreateIntentForRequest(request));
		}

		protected void Show(Intent intent)
		{
			var activity = Activity;
			if (activity != null)
			{
				activity.StartActivity(intent);
				return;
			}
			// With no top activity, this stub starts the view from the application context as a
			// new task. MvvmCross's presenter instead logs a warning and shows nothing.
			intent.AddFlags(ActivityFlags.NewTask);
			Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.StartActivity(intent);
		}

		protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
		{
			var viewType = Mvx.Resolve<MvxAndroidViewsContainer>().GetViewType(request.ViewModelType);
			var intent = new Intent(Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext, viewType);
			intent.PutExtra(MvxAndroidViewModelRequests.ExtraName, MvxAndroidViewModelRequests.Serialize(request));
			return intent;
		}

		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
			Mvx.Trace("Presentation hint {0} not handled", hint == null ? "null" : hint.GetType().Name);
		}

		public virtual void Close(IMvxViewModel viewModel)
		{
			var activity = Activity;
			var view = activity as IMvxView;
			if (view == null || view.ViewModel != viewModel)
			{
				Mvx.Warning("Close ignored: the top activity does not show {0}", viewModel == null ? "null" : viewModel.GetType().Name);
				return;
			}
			activity.Finish();
		}
	}

	/// <summary>Hands navigation from view models to the presenter on the UI thread.</summary>
	public class MvxAndroidViewDispatcher : IMvxViewDispatcher
	{
		private readonly IMvxAndroidViewPresenter _presenter;

		public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter)
		{
			_presenter = presenter;
		}

		private static bool OnUiThread(Action action)
		{
			var dispatcher = MvxMainThreadDispatcher.Instance;
			if (dispatcher == null)
			{
				action();
				return true;
			}
			return dispatcher.RequestMainThreadAction(action);
		}

		public bool ShowViewModel(MvxViewModelRequest request)
		{
			return OnUiThread(() => _presenter.Show(request));
		}

		public bool ChangePresentation(MvxPresentationHint hint)
		{
			return OnUiThread(() => _presenter.ChangePresentation(hint));
		}

		public bool Close(IMvxViewModel viewModel)
		{
			return OnUiThread(() => _presenter.Close(viewModel));
		}
	}
}
