// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid, Cirrious.CrossCore.Droid*): Android globals, lifetime listener, intent-result sink and the activity event-source contract. Own code written from the callers.
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore.Core;

namespace Cirrious.CrossCore.Droid
{
	public interface IMvxAndroidGlobals
	{
		Context ApplicationContext { get; }
		string ExecutableNamespace { get; }
		Assembly ExecutableAssembly { get; }
	}
}

namespace Cirrious.CrossCore.Droid.Interfaces
{
	internal static class NamespacePlaceholder { }
}

namespace Cirrious.CrossCore.Droid.Platform
{
	public interface IMvxAndroidActivityLifetimeListener
	{
		void OnCreate(Activity activity);
		void OnStart(Activity activity);
		void OnRestart(Activity activity);
		void OnResume(Activity activity);
		void OnPause(Activity activity);
		void OnStop(Activity activity);
		void OnDestroy(Activity activity);
		void OnViewNewIntent(Activity activity);
	}

	public class MvxIntentResultEventArgs : EventArgs
	{
		public MvxIntentResultEventArgs(int requestCode, Result resultCode, Intent data)
		{
			RequestCode = requestCode;
			ResultCode = resultCode;
			Data = data;
		}

		public int RequestCode { get; private set; }
		public Result ResultCode { get; private set; }
		public Intent Data { get; private set; }
	}

	public interface IMvxIntentResultSink
	{
		void OnResult(MvxIntentResultEventArgs result);
	}

	public interface IMvxIntentResultSource
	{
		event EventHandler<MvxIntentResultEventArgs> Result;
	}

	/// <summary>Activities pass their results in; whoever waits for one (the picture chooser) listens on Result.</summary>
	public class MvxIntentResultSink : IMvxIntentResultSink, IMvxIntentResultSource
	{
		public event EventHandler<MvxIntentResultEventArgs> Result;

		public void OnResult(MvxIntentResultEventArgs result)
		{
			var handler = Result;
			if (handler != null)
				handler(this, result);
		}
	}
}

namespace Cirrious.CrossCore.Droid.Views
{
	public class MvxStartActivityForResultParameters
	{
		public MvxStartActivityForResultParameters(Intent intent, int requestCode)
		{
			Intent = intent;
			RequestCode = requestCode;
		}

		public Intent Intent { get; private set; }
		public int RequestCode { get; private set; }
	}

	public class MvxActivityResultParameters
	{
		public MvxActivityResultParameters(int requestCode, Result resultCode, Intent data)
		{
			RequestCode = requestCode;
			ResultCode = resultCode;
			Data = data;
		}

		public int RequestCode { get; private set; }
		public Result ResultCode { get; private set; }
		public Intent Data { get; private set; }
	}

	public interface IMvxEventSourceActivity
	{
		event EventHandler DisposeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		event EventHandler DestroyCalled;
		event EventHandler<MvxValueEventArgs<Intent>> NewIntentCalled;
		event EventHandler ResumeCalled;
		event EventHandler PauseCalled;
		event EventHandler StartCalled;
		event EventHandler RestartCalled;
		event EventHandler StopCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
		event EventHandler<MvxValueEventArgs<MvxStartActivityForResultParameters>> StartActivityForResultCalled;
		event EventHandler<MvxValueEventArgs<MvxActivityResultParameters>> ActivityResultCalled;
	}
}

namespace Cirrious.MvvmCross.Droid.ExtensionMethods.Binding
{
	internal static class NamespacePlaceholder { }
}
