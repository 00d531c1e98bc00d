// Stand-in for MvvmCross 3 (Cirrious.CrossCore): the static IoC facade and trace. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;

namespace Cirrious.CrossCore
{
	public static class Mvx
	{
		public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
		{
			MvxSimpleIoCContainer.Instance.RegisterSingleton(typeof(TInterface), instance);
		}

		public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
		{
			MvxSimpleIoCContainer.Instance.RegisterLazySingleton(typeof(TInterface), () => constructor());
		}

		public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
		{
			MvxSimpleIoCContainer.Instance.RegisterType(typeof(TFrom), typeof(TTo));
		}

		public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
		{
			MvxSimpleIoCContainer.Instance.RegisterLazySingleton(typeof(TInterface), () => MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(TType)));
		}

		public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
		{
			MvxSimpleIoCContainer.Instance.RegisterSingleton(typeof(TInterface), MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(TType)));
		}

		public static T Resolve<T>() where T : class
		{
			return (T)MvxSimpleIoCContainer.Instance.Resolve(typeof(T));
		}

		public static T GetSingleton<T>() where T : class
		{
			return Resolve<T>();
		}

		public static bool CanResolve<T>() where T : class
		{
			return MvxSimpleIoCContainer.Instance.CanResolve(typeof(T));
		}

		public static bool TryResolve<T>(out T resolved) where T : class
		{
			object value;
			var ok = MvxSimpleIoCContainer.Instance.TryResolve(typeof(T), out value);
			resolved = (T)value;
			return ok;
		}

		public static T IocConstruct<T>() where T : class
		{
			return (T)MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(T));
		}

		public static object IocConstruct(Type type)
		{
			return MvxSimpleIoCContainer.Instance.IoCConstruct(type);
		}

		public static void Trace(string format, params object[] args)
		{
			MvxTrace.Write(MvxTraceLevel.Diagnostic, format, args);
		}

		public static void Trace(MvxTraceLevel level, string format, params object[] args)
		{
			MvxTrace.Write(level, format, args);
		}

		public static void Warning(string format, params object[] args)
		{
			MvxTrace.Write(MvxTraceLevel.Warning, format, args);
		}

		public static void Error(string format, params object[] args)
		{
			MvxTrace.Write(MvxTraceLevel.Error, format, args);
		}
	}
}

namespace Cirrious.CrossCore.Platform
{
	public enum MvxTraceLevel
	{
		Diagnostic,
		Warning,
		Error
	}

	public static class MvxTrace
	{
		/// <summary>Where trace lines go; the console when nothing else is set.</summary>
		public static Action<MvxTraceLevel, string> Sink = (level, text) => Console.Error.WriteLine(level + ": " + text);

		public static void Write(MvxTraceLevel level, string format, params object[] args)
		{
			string text = format;
			if (args != null && args.Length > 0)
			{
				try { text = string.Format(format, args); }
				catch (FormatException) { text = format + " " + string.Join(", ", args); }
			}
			var sink = Sink;
			if (sink != null)
				sink(level, text);
		}
	}
}

namespace Cirrious.CrossCore.IoC
{
	/// <summary>The container behind Mvx: singletons, lazy singletons and transient types with constructor injection.</summary>
	public class MvxSimpleIoCContainer
	{
		private static MvxSimpleIoCContainer _instance = new MvxSimpleIoCContainer();
		private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
		private readonly object _lock = new object();

		public static MvxSimpleIoCContainer Instance { get { return _instance; } }

		/// <summary>Drops every registration (a new app process).</summary>
		public static void Reset()
		{
			_instance = new MvxSimpleIoCContainer();
		}

		public void RegisterSingleton(Type key, object instance)
		{
			lock (_lock)
				_resolvers[key] = () => instance;
		}

		public void RegisterLazySingleton(Type key, Func<object> constructor)
		{
			object made = null;
			bool done = false;
			var gate = new object();
			Func<object> resolver = () =>
			{
				lock (gate)
				{
					if (!done)
					{
						made = constructor();
						done = true;
					}
					return made;
				}
			};
			lock (_lock)
				_resolvers[key] = resolver;
		}

		public void RegisterType(Type key, Type implementation)
		{
			lock (_lock)
				_resolvers[key] = () => IoCConstruct(implementation);
		}

		public bool CanResolve(Type type)
		{
			lock (_lock)
				return _resolvers.ContainsKey(type);
		}

		public bool TryResolve(Type type, out object resolved)
		{
			Func<object> resolver;
			lock (_lock)
				_resolvers.TryGetValue(type, out resolver);
			resolved = resolver == null ? null : resolver();
			return resolver != null;
		}

		public object Resolve(Type type)
		{
			object resolved;
			// Throws the base MvxException here; MvvmCross 3 throws MvxIoCResolveException, a
			// subclass, so a catch written for that subclass does not see this failure.
			if (!TryResolve(type, out resolved))
				throw new Cirrious.CrossCore.Exceptions.MvxException("Failed to resolve type {0}", type.FullName);
			return resolved;
		}

		/// <summary>Builds a type through its public constructor with the most parameters that can all be supplied.</summary>
		public object IoCConstruct(Type type)
		{
			// The stub tries public constructors from most to fewest parameters, fills an
			// unregistered parameter from its default value, and moves on to a shorter constructor
			// when one cannot be filled; MvvmCross 3 takes only the first public constructor and
			// fails when any of its parameters cannot be resolved.
			var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
				.OrderByDescending(c => c.GetParameters().Length);
			Exception failure = null;
			foreach (var constructor in constructors)
			{
				var parameters = constructor.GetParameters();
				var values = new object[parameters.Length];
				bool ok = true;
				for (int i = 0; i < parameters.Length && ok; i++)
				{
					object value;
					if (TryResolve(parameters[i].ParameterType, out value))
						values[i] = value;
					else if (parameters[i].HasDefaultValue)
						values[i] = parameters[i].DefaultValue;
					else
					{
						ok = false;
						failure = new Cirrious.CrossCore.Exceptions.MvxException("Failed to construct {0}: nothing is registered for parameter {1} of type {2}",
							type.Name, parameters[i].Name, parameters[i].ParameterType.FullName);
					}
				}
				if (ok)
				{
					try
					{
						return constructor.Invoke(values);
					}
					catch (TargetInvocationException e)
					{
						throw e.InnerException ?? e;
					}
				}
			}
			throw failure ?? new Cirrious.CrossCore.Exceptions.MvxException("Failed to construct {0}: no public constructor", type.FullName);
		}
	}
}
