// Stand-in for MvvmCross 3 (Cirrious.CrossCore.Core): event args, raise helpers and main-thread dispatch. Own code written from the callers.
using System;

namespace Cirrious.CrossCore.Core
{
	public class MvxValueEventArgs<T> : EventArgs
	{
		public MvxValueEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}

	public static class MvxDelegateExtensionMethods
	{
		public static void Raise(this EventHandler eventHandler, object sender)
		{
			if (eventHandler != null)
				eventHandler(sender, EventArgs.Empty);
		}

		public static void Raise<T>(this EventHandler<MvxValueEventArgs<T>> eventHandler, object sender, T value)
		{
			if (eventHandler != null)
				eventHandler(sender, new MvxValueEventArgs<T>(value));
		}

		public static void Raise(this object sender, EventHandler eventHandler)
		{
			eventHandler.Raise(sender);
		}

		public static void Raise<T>(this object sender, EventHandler<MvxValueEventArgs<T>> eventHandler, T value)
		{
			eventHandler.Raise(sender, value);
		}
	}

	public static class MvxDisposableExtensionMethods
	{
		public static void DisposeIfDisposable(this object thing)
		{
			var disposable = thing as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
	}

	public interface IMvxMainThreadDispatcher
	{
		bool RequestMainThreadAction(Action action);
	}

	/// <summary>Holds the platform's dispatcher; with none set, actions run inline.</summary>
	public abstract class MvxMainThreadDispatcher
	{
		public static IMvxMainThreadDispatcher Instance { get; set; }
	}

	public abstract class MvxMainThreadDispatchingObject
	{
		protected IMvxMainThreadDispatcher Dispatcher
		{
			get { return MvxMainThreadDispatcher.Instance; }
		}

		protected void InvokeOnMainThread(Action action)
		{
			var dispatcher = Dispatcher;
			if (dispatcher != null)
				dispatcher.RequestMainThreadAction(action);
			else
				action();
		}
	}

	public abstract class MvxSingleton<TInterface> : IDisposable where TInterface : class
	{
		public static TInterface Instance { get; private set; }

		/// <summary>
		/// In this stub a second construction just takes over Instance; MvvmCross 3 throws an
		/// MvxException when an instance of the singleton already exists.
		/// </summary>
		protected MvxSingleton()
		{
			Instance = this as TInterface;
		}

		public void Dispose()
		{
			Instance = null;
		}
	}
}

namespace Cirrious.CrossCore.Exceptions
{
	public class MvxException : Exception
	{
		public MvxException(string message) : base(message) { }

		/// <summary>
		/// The message is formatted only when arguments are given, so braces in a message without
		/// arguments stay as written; MvvmCross 3 always passes the message through string.Format.
		/// </summary>
		public MvxException(string format, params object[] args) : base(args == null || args.Length == 0 ? format : string.Format(format, args)) { }

		public MvxException(Exception innerException, string format, params object[] args)
			: base(args == null || args.Length == 0 ? format : string.Format(format, args), innerException) { }
	}

	public static class MvxExceptionExtensionMethods
	{
		public static string ToLongString(this Exception exception)
		{
			return exception == null ? "null exception" : exception.ToString();
		}

		public static Exception MvxWrap(this Exception exception, string format, params object[] args)
		{
			return new MvxException(exception, format, args);
		}
	}
}
