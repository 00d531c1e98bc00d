// Stand-in for MvvmCross 3 (Cirrious.CrossCore.WeakSubscription): event subscriptions that keep the handler's target weakly. Own code written from the callers.
using System;
using System.Reflection;
using Cirrious.CrossCore.Core;

namespace Cirrious.CrossCore.WeakSubscription
{
	/// <summary>
	/// Hooks an event of the source with a handler of its own and forwards to the given handler while its target lives.
	/// Neither the source nor the handler's target is kept alive by the subscription; Dispose unhooks.
	/// </summary>
	public abstract class MvxWeakEventSubscription<TEventArgs> : IDisposable where TEventArgs : EventArgs
	{
		private readonly WeakReference _source;
		private readonly WeakReference _target;
		private readonly MethodInfo _method;
		private readonly EventInfo _eventInfo;
		private readonly Delegate _ourHandler;
		private bool _subscribed;

		protected MvxWeakEventSubscription(EventInfo eventInfo, object source, EventHandler<TEventArgs> eventHandler)
		{
			if (eventInfo == null)
				throw new ArgumentNullException("eventInfo");
			if (source == null)
				throw new ArgumentNullException("source");
			if (eventHandler == null)
				throw new ArgumentNullException("eventHandler");
			_eventInfo = eventInfo;
			_source = new WeakReference(source);
			_method = eventHandler.GetMethodInfo();
			_target = eventHandler.Target == null ? null : new WeakReference(eventHandler.Target);
			var onEvent = typeof(MvxWeakEventSubscription<TEventArgs>).GetMethod("OnSourceEvent", BindingFlags.NonPublic | BindingFlags.Instance);
			_ourHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent);
			eventInfo.AddEventHandler(source, _ourHandler);
			_subscribed = true;
		}

		private void OnSourceEvent(object sender, TEventArgs e)
		{
			EventHandler<TEventArgs> handler;
			// A static handler has no target, so this stub calls it on every event; MvvmCross 3
			// treats the missing target like a collected one and unhooks instead of calling it.
			if (_target == null)
				handler = (EventHandler<TEventArgs>)_method.CreateDelegate(typeof(EventHandler<TEventArgs>));
			else
			{
				var target = _target.Target;
				if (target == null)
				{
					Dispose();
					return;
				}
				handler = (EventHandler<TEventArgs>)_method.CreateDelegate(typeof(EventHandler<TEventArgs>), target);
			}
			handler(sender, e);
		}

		public void Dispose()
		{
			if (!_subscribed)
				return;
			_subscribed = false;
			var source = _source.Target;
			if (source != null)
				_eventInfo.RemoveEventHandler(source, _ourHandler);
		}
	}

	public class MvxGeneralEventSubscription : MvxWeakEventSubscription<EventArgs>
	{
		public MvxGeneralEventSubscription(EventInfo eventInfo, object source, EventHandler<EventArgs> eventHandler)
			: base(eventInfo, source, eventHandler)
		{
		}
	}

	public class MvxValueEventSubscription<T> : MvxWeakEventSubscription<MvxValueEventArgs<T>>
	{
		public MvxValueEventSubscription(EventInfo eventInfo, object source, EventHandler<MvxValueEventArgs<T>> eventHandler)
			: base(eventInfo, source, eventHandler)
		{
		}
	}

	public static class MvxWeakSubscriptionExtensionMethods
	{
		public static MvxGeneralEventSubscription WeakSubscribe(this EventInfo eventInfo, object source, EventHandler<EventArgs> eventHandler)
		{
			return new MvxGeneralEventSubscription(eventInfo, source, eventHandler);
		}

		public static MvxValueEventSubscription<T> WeakSubscribe<T>(this EventInfo eventInfo, object source, EventHandler<MvxValueEventArgs<T>> eventHandler)
		{
			return new MvxValueEventSubscription<T>(eventInfo, source, eventHandler);
		}
	}
}
