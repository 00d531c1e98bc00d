// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): view models and their loading (IoC construction, Init by parameter name, Start). Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;

namespace Cirrious.MvvmCross.ViewModels
{
	public interface IMvxViewModel
	{
		MvxRequestedBy RequestedBy { get; set; }
		void Init(IMvxBundle parameters);
		void Start();
	}

	public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
	{
		public MvxRequestedBy RequestedBy { get; set; }

		/// <summary>Calls every public Init overload, each parameter looked up by its exact name (a miss gives the default), then InitFromBundle.</summary>
		void IMvxViewModel.Init(IMvxBundle parameters)
		{
			parameters = parameters ?? new MvxBundle();
			var inits = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == "Init" && !m.IsGenericMethodDefinition)
				.OrderBy(m => m.GetParameters().Length);
			foreach (var init in inits)
			{
				string text;
				Invoke(init, init.GetParameters().Select(p => MvxStringToTypeParser.Parse(parameters.Data.TryGetValue(p.Name, out text) ? text : null, p.ParameterType, p.Name)).ToArray());
			}
			InitFromBundle(parameters);
		}

		protected virtual void InitFromBundle(IMvxBundle parameters)
		{
		}

		public virtual void Start()
		{
		}

		private void Invoke(MethodInfo method, object[] arguments)
		{
			try
			{
				method.Invoke(this, arguments);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}
	}

	/// <summary>The view model of views that have none (the splash screen).</summary>
	public class MvxNullViewModel : MvxViewModel
	{
	}

	/// <summary>Text to Init parameter values: string, numbers, bool, enum, Guid and their nullable forms; bad text gives the default.</summary>
	public static class MvxStringToTypeParser
	{
		public static object Parse(string text, Type type, string name)
		{
			var underlying = Nullable.GetUnderlyingType(type);
			if (type == typeof(string))
				return text;
			if (string.IsNullOrEmpty(text))
				return Default(type);
			try
			{
				var target = underlying ?? type;
				if (target.IsEnum)
					return Enum.Parse(target, text, true);
				if (target == typeof(Guid))
					return Guid.Parse(text);
				return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
			{
				Mvx.Warning("Init parameter {0}: cannot read '{1}' as {2}", name, text, type.Name);
				return Default(type);
			}
		}

		private static object Default(Type type)
		{
			return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
		}
	}

	public interface IMvxViewModelLocator
	{
		IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState);
	}

	public interface IMvxViewModelLocatorCollection
	{
		IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request);
	}

	public interface IMvxViewModelLoader
	{
		IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
	}

	/// <summary>Builds the view model through IoC, runs its Init methods from the parameters, then Start.</summary>
	public class MvxDefaultViewModelLocator : IMvxViewModelLocator
	{
		public IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState)
		{
			IMvxViewModel viewModel;
			try
			{
				viewModel = (IMvxViewModel)Mvx.IocConstruct(viewModelType);
			}
			catch (Exception e)
			{
				throw e.MvxWrap("Problem creating view model of type {0}", viewModelType.Name);
			}
			viewModel.Init(parameterValues);
			viewModel.Start();
			return viewModel;
		}
	}

	/// <summary>The default loader: the locator from the registered collection (or the default one), RequestedBy carried.</summary>
	public class MvxViewModelLoader : IMvxViewModelLoader
	{
		public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
		{
			if (request.ViewModelType == typeof(MvxNullViewModel))
				return new MvxNullViewModel();
			IMvxViewModelLocatorCollection collection;
			var locator = Mvx.TryResolve(out collection) ? collection.FindViewModelLocator(request) : new MvxDefaultViewModelLocator();
			if (locator == null)
				throw new MvxException("No view model locator for {0}", request.ViewModelType);
			var viewModel = locator.Load(request.ViewModelType, new MvxBundle(request.ParameterValues), savedState);
			viewModel.RequestedBy = request.RequestedBy;
			return viewModel;
		}
	}
}
