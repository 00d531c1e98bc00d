using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using Xunit;

namespace ObvaTec.Tests.Common
{
	/// <summary>An interface implementation that records its calls and answers with set or default values.</summary>
	public class Fake : DispatchProxy
	{
		public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
		public readonly Dictionary<string, object> Returns = new Dictionary<string, object>();
		public Func<MethodInfo, object[], object> Answer;

		public static T Of<T>() where T : class
		{
			return DispatchProxy.Create<T, Fake>();
		}

		public static Fake Of(object fake)
		{
			return (Fake)fake;
		}

		public object[] Call(string name)
		{
			return Calls.Single(c => c.Key == name).Value;
		}

		protected override object Invoke(MethodInfo method, object[] args)
		{
			Calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
			object value;
			if (Returns.TryGetValue(method.Name, out value))
				return value;
			if (Answer != null && (value = Answer(method, args)) != null)
				return value;
			return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
		}
	}

	/// <summary>Texts are their keys, so a test can expect "key".Local().</summary>
	public class KeyText : ISimpleText
	{
		public string GetText(string key, params object[] args)
		{
			return key;
		}
	}

	public class ViewRecorder : IMvxViewDispatcher
	{
		public readonly List<MvxViewModelRequest> Requests = new List<MvxViewModelRequest>();

		public bool ShowViewModel(MvxViewModelRequest request)
		{
			Requests.Add(request);
			return true;
		}

		public bool ChangePresentation(MvxPresentationHint hint) { return true; }
		public bool Close(IMvxViewModel viewModel) { return true; }
	}

	/// <summary>Each test leaves the texts' cache empty, so the next test's ISimpleText is used.</summary>
	public abstract class CommonTest : IDisposable
	{
		public void Dispose()
		{
			CommonKit.ForgetTexts();
		}
	}

	public static class CommonKit
	{
		/// <summary>LanguageExtensions keeps the first ISimpleText it resolves.</summary>
		public static void ForgetTexts()
		{
			typeof(LanguageExtensions).GetField("_simpleText", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>A fresh IoC with what every view model's base needs; returns the recorder of navigation requests.</summary>
		public static ViewRecorder Boot()
		{
			MvxSimpleIoCContainer.Reset();
			ForgetTexts();
			var views = new ViewRecorder();
			Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
			Mvx.RegisterSingleton<ISimpleText>(new KeyText());
			Mvx.RegisterSingleton<IInsightsService>(Fake.Of<IInsightsService>());
			Mvx.RegisterSingleton<IMvxViewDispatcher>(views);
			return views;
		}

		/// <summary>MvvmCross fills Init parameters by name: some Init of the target must find all its names in the request.</summary>
		public static void AssertFillsInit(MvxViewModelRequest request)
		{
			var inits = request.ViewModelType.GetMethods().Where(m => m.Name == "Init" && m.GetParameters().Length > 0);
			Assert.True(inits.Any(m => m.GetParameters().All(p => request.ParameterValues.ContainsKey(p.Name))),
				request.ViewModelType.Name + " gets " + string.Join(",", request.ParameterValues.Keys));
		}
	}
}
