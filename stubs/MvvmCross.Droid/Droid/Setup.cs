// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid.Platform): the Android setup with its hooks in order, the setup singleton the splash screen runs, and the UI-thread dispatcher. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Binders;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Droid.Platform
{
	/// <summary>
	/// Initialize runs, in order: dispatcher, plugin manager and globals; InitializeFirstChance; InitializePlatformServices;
	/// the plugin bootstraps found in the app assembly; CreateApp and the app's Initialize (over the default view-model
	/// loader); the views lookup; CreateViewPresenter and the view dispatcher; value converters by name; the default and
	/// custom target bindings (FillTargetFactories); InitializeLastChance.
	/// </summary>
	public abstract class MvxAndroidSetup : IMvxAndroidGlobals
	{
		protected MvxAndroidSetup(Context applicationContext)
		{
			ApplicationContext = applicationContext;
		}

		public Context ApplicationContext { get; private set; }

		public virtual string ExecutableNamespace
		{
			get { return GetType().Namespace; }
		}

		public virtual Assembly ExecutableAssembly
		{
			get { return GetType().Assembly; }
		}

		internal bool FirstNavigateDone { get; set; }

		public virtual void Initialize()
		{
			MvxMainThreadDispatcher.Instance = new MvxAndroidMainThreadDispatcher();
			Mvx.RegisterSingleton<MvxAndroidSetup>(this);
			Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);
			if (!Mvx.CanResolve<IMvxPluginManager>())
				Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());
			InitializeFirstChance();
			InitializePlatformServices();
			PerformBootstrapActions();
			Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
			var app = CreateApp();
			Mvx.RegisterSingleton<IMvxApplication>(app);
			Mvx.RegisterSingleton<IMvxViewModelLocatorCollection>(app);
			app.Initialize();
			var views = new MvxAndroidViewsContainer();
			views.Fill(new[] { ExecutableAssembly }, new[] { app.GetType().Assembly, ExecutableAssembly });
			Mvx.RegisterSingleton(views);
			var presenter = CreateViewPresenter();
			Mvx.RegisterSingleton(presenter);
			Mvx.RegisterSingleton<IMvxViewDispatcher>(new MvxAndroidViewDispatcher(presenter));
			var converters = new MvxValueConverterRegistry();
			converters.Fill(new[] { app.GetType().Assembly, ExecutableAssembly }.Distinct().ToArray());
			converters.AddOrOverwrite("Language", new MvxLanguageConverter());
			converters.AddOrOverwrite("CommandParameter", new Cirrious.MvvmCross.Binding.ValueConverters.MvxCommandParameterValueConverter());
			Mvx.RegisterSingleton<IMvxValueConverterLookup>(converters);
			var targets = new MvxTargetBindingFactoryRegistry();
			FillTargetFactories(targets);
			Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
			MvxBindingSingletonCache.Initialize();
			InitializeLastChance();
		}

		protected virtual void InitializeFirstChance()
		{
		}

		protected virtual void InitializePlatformServices()
		{
			var sink = new MvxIntentResultSink();
			Mvx.RegisterSingleton<IMvxIntentResultSink>(sink);
			Mvx.RegisterSingleton<IMvxIntentResultSource>(sink);
		}

		/// <summary>Runs each bootstrap action of the app assembly (its MvxPluginBootstrapAction subclasses), in name order.</summary>
		protected virtual void PerformBootstrapActions()
		{
			var bootstraps = ExecutableAssembly.GetTypes()
				.Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
				.OrderBy(t => t.FullName);
			foreach (var type in bootstraps)
			{
				Mvx.Trace("Bootstrap {0}", type.Name);
				((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
			}
		}

		protected abstract IMvxApplication CreateApp();

		protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
		{
			return new MvxAndroidViewPresenter();
		}

		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			MvxAndroidDefaultBindings.Register((MvxTargetBindingFactoryRegistry)registry);
		}

		protected virtual void InitializeLastChance()
		{
		}
	}

	/// <summary>One setup per process (per IoC container): found as the subclass of MvxAndroidSetup in the launcher's assembly.</summary>
	public static class MvxAndroidSetupSingleton
	{
		private static readonly object Gate = new object();

		public static MvxAndroidSetup EnsureInitialized(Context applicationContext, Assembly appAssembly)
		{
			lock (Gate)
			{
				MvxAndroidSetup setup;
				if (Mvx.TryResolve(out setup))
					return setup;
				var setupType = appAssembly.GetTypes().FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
				if (setupType == null)
					throw new Cirrious.CrossCore.Exceptions.MvxException("No MvxAndroidSetup subclass in {0}", appAssembly.GetName().Name);
				setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext);
				setup.Initialize();
				return setup;
			}
		}

		/// <summary>Starts the app once per setup: IMvxAppStart.Start().</summary>
		public static void TriggerFirstNavigate()
		{
			MvxAndroidSetup setup;
			if (!Mvx.TryResolve(out setup) || setup.FirstNavigateDone)
				return;
			setup.FirstNavigateDone = true;
			Mvx.Resolve<IMvxAppStart>().Start();
		}
	}

	/// <summary>
	/// Runs actions inline on the UI thread; from other threads posts them to the main looper. Once the IoC is reset (no
	/// setup registered, as in a new process), actions run inline as with no dispatcher.
	/// </summary>
	public class MvxAndroidMainThreadDispatcher : IMvxMainThreadDispatcher
	{
		public bool RequestMainThreadAction(Action action)
		{
			if (Looper.MyLooper() == Looper.MainLooper || !Mvx.CanResolve<MvxAndroidSetup>())
				action();
			else
				new Handler(Looper.MainLooper).Post(action);
			return true;
		}
	}
}
