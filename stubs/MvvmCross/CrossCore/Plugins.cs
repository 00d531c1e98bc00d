// Stand-in for MvvmCross 3 (Cirrious.CrossCore.Plugins): plugin loaders and the plugin manager. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore.Plugins
{
	public interface IMvxPluginLoader
	{
		void EnsureLoaded();
	}

	public interface IMvxPlugin
	{
		void Load();
	}

	public interface IMvxPluginManager
	{
		void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader;
		void EnsurePluginLoaded<T>() where T : IMvxPluginLoader;
		void RegisterPlatformAdaption(Type loaderType, Type pluginType);
	}

	/// <summary>
	/// Loads plugins once each. A portable loader's platform part is the class Plugin in the loader's namespace
	/// plus ".Droid", found in the loaded assemblies or in the assembly named after the loader's assembly plus ".Droid".
	/// </summary>
	public class MvxPluginManager : IMvxPluginManager
	{
		private readonly HashSet<Type> _loaded = new HashSet<Type>();
		private readonly Dictionary<Type, Type> _adaptions = new Dictionary<Type, Type>();
		private readonly object _lock = new object();

		public string PlatformSuffix { get; set; } = "Droid";

		public void RegisterPlatformAdaption(Type loaderType, Type pluginType)
		{
			lock (_lock)
				_adaptions[loaderType] = pluginType;
		}

		public void EnsurePluginLoaded<T>() where T : IMvxPluginLoader
		{
			lock (_lock)
				if (!_loaded.Add(typeof(T)))
					return;
			var field = typeof(T).GetField("Instance", BindingFlags.Public | BindingFlags.Static);
			var loader = (IMvxPluginLoader)(field != null ? field.GetValue(null) : Activator.CreateInstance(typeof(T)));
			loader.EnsureLoaded();
		}

		public void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader
		{
			var key = typeof(Plugin<T>);
			lock (_lock)
				if (!_loaded.Add(key))
					return;
			var pluginType = FindPlatformPlugin(typeof(T));
			if (pluginType == null)
			{
				Mvx.Trace("No platform plugin found for {0}", typeof(T).FullName);
				return;
			}
			((IMvxPlugin)Activator.CreateInstance(pluginType)).Load();
		}

		private Type FindPlatformPlugin(Type loaderType)
		{
			Type pluginType;
			lock (_lock)
				if (_adaptions.TryGetValue(loaderType, out pluginType))
					return pluginType;
			var name = loaderType.Namespace + "." + PlatformSuffix + ".Plugin";
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				pluginType = assembly.GetType(name);
				if (pluginType != null)
					return pluginType;
			}
			try
			{
				var assembly = Assembly.Load(new AssemblyName(loaderType.Assembly.GetName().Name + "." + PlatformSuffix));
				return assembly.GetType(name);
			}
			catch (System.IO.IOException)
			{
				return null;
			}
		}

		private class Plugin<T> { }
	}

	/// <summary>A start-up step found by reflection in the app assembly and run by the setup.</summary>
	public interface IMvxBootstrapAction
	{
		void Run();
	}

	/// <summary>Loads a plugin through the plugin manager (the app's bootstrap classes subclass this with an empty body).</summary>
	public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
	{
		public virtual void Run()
		{
			Mvx.Resolve<IMvxPluginManager>().EnsurePluginLoaded<TLoader>();
		}
	}

	/// <summary>Names TPlugin as the platform part of TLoader, then loads the plugin.</summary>
	public class MvxLoaderPluginBootstrapAction<TLoader, TPlugin> : MvxPluginBootstrapAction<TLoader>
		where TLoader : IMvxPluginLoader
		where TPlugin : IMvxPlugin
	{
		public override void Run()
		{
			Mvx.Resolve<IMvxPluginManager>().RegisterPlatformAdaption(typeof(TLoader), typeof(TPlugin));
			base.Run();
		}
	}

	public static class MvxPluginExtensions
	{
		/// <summary>Loads the platform part of a portable plugin when a plugin manager is registered.</summary>
		public static void EnsurePlatformAdaptionLoaded<TLoader>(this TLoader loader) where TLoader : IMvxPluginLoader
		{
			IMvxPluginManager manager;
			if (Mvx.TryResolve(out manager))
				manager.EnsurePlatformAdaptionLoaded<TLoader>();
		}
	}
}
