// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): navigation requests, bundles and hints, handed to the view dispatcher. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
	public interface IMvxBundle
	{
		IDictionary<string, string> Data { get; }
	}

	/// <summary>Name/value text pairs: navigation parameters, presentation values or saved state.</summary>
	public class MvxBundle : IMvxBundle
	{
		public MvxBundle()
			: this(null)
		{
		}

		public MvxBundle(IDictionary<string, string> data)
		{
			Data = data ?? new Dictionary<string, string>();
		}

		public IDictionary<string, string> Data { get; private set; }
	}

	public enum MvxRequestedByType
	{
		Unknown,
		Bookmark,
		UserAction,
		Other
	}

	/// <summary>A tag saying what asked for a view model.</summary>
	public class MvxRequestedBy
	{
		public static readonly MvxRequestedBy Unknown = new MvxRequestedBy(MvxRequestedByType.Unknown);
		public static readonly MvxRequestedBy Bookmark = new MvxRequestedBy(MvxRequestedByType.Bookmark);
		public static readonly MvxRequestedBy UserAction = new MvxRequestedBy(MvxRequestedByType.UserAction);

		public MvxRequestedBy(MvxRequestedByType type, string additionalInfo = null)
		{
			Type = type;
			AdditionalInfo = additionalInfo;
		}

		public MvxRequestedByType Type { get; private set; }
		public string AdditionalInfo { get; private set; }
	}

	/// <summary>What to show: the view model type, its parameters and presentation values, and who asked.</summary>
	public class MvxViewModelRequest
	{
		public MvxViewModelRequest()
		{
			ParameterValues = new Dictionary<string, string>();
			PresentationValues = new Dictionary<string, string>();
			RequestedBy = MvxRequestedBy.Unknown;
		}

		public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
		{
			ViewModelType = viewModelType;
			ParameterValues = new Dictionary<string, string>(parameterBundle == null ? new Dictionary<string, string>() : parameterBundle.Data);
			PresentationValues = new Dictionary<string, string>(presentationBundle == null ? new Dictionary<string, string>() : presentationBundle.Data);
			RequestedBy = requestedBy ?? MvxRequestedBy.Unknown;
		}

		public Type ViewModelType { get; set; }
		public IDictionary<string, string> ParameterValues { get; set; }
		public IDictionary<string, string> PresentationValues { get; set; }
		public MvxRequestedBy RequestedBy { get; set; }
	}

	public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
	{
		public MvxViewModelRequest(IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
			: base(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy)
		{
		}
	}

	/// <summary>Base of the app's presentation hints, passed unchanged to the presenter.</summary>
	public class MvxPresentationHint
	{
	}

	/// <summary>Names the view model a view class shows (the views lookup reads it).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MvxViewForAttribute : Attribute
	{
		public MvxViewForAttribute(Type viewModel)
		{
			ViewModel = viewModel;
		}

		public Type ViewModel { get; set; }
	}

	/// <summary>
	/// Navigation from view models and services: requests, presentation changes and closes go to the IMvxViewDispatcher
	/// registered in IoC, on the main thread. Each returns false when no dispatcher is registered.
	/// </summary>
	public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
	{
		protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
			where TViewModel : IMvxViewModel
		{
			var request = new MvxViewModelRequest(typeof(TViewModel), new MvxBundle(ToSimplePropertyDictionary(parameterValuesObject)),
				presentationBundle, requestedBy ?? MvxRequestedBy.UserAction);
			return Dispatch("show " + typeof(TViewModel).Name, dispatcher => dispatcher.ShowViewModel(request));
		}

		protected bool ChangePresentation(MvxPresentationHint hint)
		{
			return Dispatch("change presentation", dispatcher => dispatcher.ChangePresentation(hint));
		}

		protected bool Close(IMvxViewModel viewModel)
		{
			return Dispatch("close " + (viewModel == null ? "null" : viewModel.GetType().Name), dispatcher => dispatcher.Close(viewModel));
		}

		private bool Dispatch(string what, Action<IMvxViewDispatcher> action)
		{
			IMvxViewDispatcher dispatcher;
			if (!Mvx.TryResolve(out dispatcher))
			{
				Mvx.Warning("No view dispatcher registered: cannot {0}", what);
				return false;
			}
			InvokeOnMainThread(() => action(dispatcher));
			return true;
		}

		/// <summary>The parameter object as text pairs: a string dictionary or bundle as it is, else its public readable properties.</summary>
		public static IDictionary<string, string> ToSimplePropertyDictionary(object parameters)
		{
			var result = new Dictionary<string, string>();
			if (parameters == null)
				return result;
			var bundle = parameters as IMvxBundle;
			var dictionary = bundle != null ? bundle.Data : parameters as IDictionary<string, string>;
			if (dictionary != null)
			{
				foreach (var pair in dictionary)
					result[pair.Key] = pair.Value;
				return result;
			}
			foreach (var property in parameters.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || property.GetIndexParameters().Length > 0)
					continue;
				var value = property.GetValue(parameters);
				var formattable = value as IFormattable;
				result[property.Name] = formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value == null ? null : value.ToString();
			}
			return result;
		}
	}
}
