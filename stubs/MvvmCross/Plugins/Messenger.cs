// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Plugins.Messenger): publish/subscribe of messages by type. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
	public abstract class MvxMessage
	{
		protected MvxMessage(object sender)
		{
			if (sender == null)
				throw new ArgumentNullException("sender");
			Sender = sender;
		}

		public object Sender { get; private set; }
	}

	/// <summary>Weak: the messenger holds the handler weakly, so it lives while the token (or its target) is referenced.</summary>
	public enum MvxReference
	{
		Weak,
		Strong
	}

	/// <summary>Returned by Subscribe; keeps a weak subscription's handler alive and unsubscribes when disposed.</summary>
	public sealed class MvxSubscriptionToken : IDisposable
	{
		private readonly Action _unsubscribe;
		private readonly object _handler;

		public MvxSubscriptionToken(Guid id, Action unsubscribe, object handler)
		{
			Id = id;
			_unsubscribe = unsubscribe;
			_handler = handler;
		}

		public Guid Id { get; private set; }

		public void Dispose()
		{
			_unsubscribe();
		}
	}

	public interface IMvxMessenger
	{
		MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
	}

	/// <summary>Delivers each published message synchronously to the live subscribers of its type (or a base type).</summary>
	public class MvxMessengerHub : MvxMainThreadDispatchingObject, IMvxMessenger
	{
		private class Subscription
		{
			public Guid Id;
			public Type MessageType;
			public object StrongHandler;
			public WeakReference WeakHandler;
			public bool OnMainThread;
			public Action<Delegate, object> Deliver;

			public Delegate Handler
			{
				get { return (Delegate)(StrongHandler ?? WeakHandler.Target); }
			}
		}

		private readonly List<Subscription> _subscriptions = new List<Subscription>();

		/// <summary>
		/// The tag argument is ignored in this stub and is never stored with the subscription,
		/// unlike MvvmCross, which keeps the tag with each subscription.
		/// </summary>
		public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, false);
		}

		public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
		{
			return Add(deliveryAction, reference, true);
		}

		public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
		{
			if (message == null)
				throw new ArgumentNullException("message");
			List<Subscription> targets;
			lock (_subscriptions)
			{
				_subscriptions.RemoveAll(s => s.Handler == null);
				// Any subscriber whose type the message is an instance of gets it, including
				// subscribers to a base type, unlike MvvmCross, which delivers only to subscribers
				// of the exact message type being published.
				targets = _subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToList();
			}
			foreach (var subscription in targets)
			{
				var handler = subscription.Handler;
				if (handler == null)
					continue;
				if (subscription.OnMainThread)
					InvokeOnMainThread(() => subscription.Deliver(handler, message));
				else
					subscription.Deliver(handler, message);
			}
		}

		private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, bool onMainThread)
		{
			if (deliveryAction == null)
				throw new ArgumentNullException("deliveryAction");
			var subscription = new Subscription
			{
				Id = Guid.NewGuid(),
				MessageType = typeof(TMessage),
				StrongHandler = reference == MvxReference.Strong ? deliveryAction : null,
				WeakHandler = new WeakReference(deliveryAction),
				OnMainThread = onMainThread,
				Deliver = (handler, message) => ((Action<TMessage>)handler)((TMessage)message)
			};
			lock (_subscriptions)
				_subscriptions.Add(subscription);
			return new MvxSubscriptionToken(subscription.Id, () => Remove(subscription.Id), deliveryAction);
		}

		private void Remove(Guid id)
		{
			lock (_subscriptions)
				_subscriptions.RemoveAll(s => s.Id == id);
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			Mvx.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
		}
	}
}
