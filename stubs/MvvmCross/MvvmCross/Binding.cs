// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Binding): the value converter registry by name and the binding singleton cache that exposes it. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Binders;

namespace Cirrious.MvvmCross.Binding
{
	public interface IMvxBindingSingletonCache
	{
		IMvxValueConverterLookup ValueConverterLookup { get; }
	}

	/// <summary>Reached as MvxSingleton&lt;IMvxBindingSingletonCache&gt;.Instance; the lookup is the IMvxValueConverterLookup in IoC.</summary>
	public class MvxBindingSingletonCache : MvxSingleton<IMvxBindingSingletonCache>, IMvxBindingSingletonCache
	{
		public static IMvxBindingSingletonCache Initialize()
		{
			return Instance ?? new MvxBindingSingletonCache();
		}

		public IMvxValueConverterLookup ValueConverterLookup
		{
			get { return Mvx.Resolve<IMvxValueConverterLookup>(); }
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Binders
{
	public interface IMvxValueConverterLookup
	{
		IMvxValueConverter Find(string converterName);
	}

	/// <summary>
	/// Converters by name. Fill registers each concrete converter class with a public parameterless constructor under
	/// its class name minus "ValueConverter", or else minus "Converter" (BackgroundColorConverter is "BackgroundColor").
	/// </summary>
	public class MvxValueConverterRegistry : IMvxValueConverterLookup
	{
		private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

		public IMvxValueConverter Find(string converterName)
		{
			IMvxValueConverter converter;
			lock (_converters)
				if (converterName != null && _converters.TryGetValue(converterName, out converter))
					return converter;
			Mvx.Warning("No value converter named {0}", converterName);
			return null;
		}

		public void AddOrOverwrite(string name, IMvxValueConverter converter)
		{
			lock (_converters)
				_converters[name] = converter;
		}

		public void Fill(params Assembly[] assemblies)
		{
			var types = assemblies.SelectMany(a => a.GetTypes())
				.Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
					&& t.GetConstructor(Type.EmptyTypes) != null);
			foreach (var type in types)
				AddOrOverwrite(NameFor(type), (IMvxValueConverter)Activator.CreateInstance(type));
		}

		public static string NameFor(Type converterType)
		{
			var name = converterType.Name;
			foreach (var suffix in new[] { "ValueConverter", "Converter" })
				if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
					return name.Substring(0, name.Length - suffix.Length);
			return name;
		}
	}
}
