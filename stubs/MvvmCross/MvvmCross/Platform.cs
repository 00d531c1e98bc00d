// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Platform): application lifetime events. Own code written from the callers.
using System;

namespace Cirrious.MvvmCross.Platform
{
	public enum MvxLifetimeEvent
	{
		Launching,
		ActivatedFromMemory,
		ActivatedFromDisk,
		Deactivated,
		Closing
	}

	public class MvxLifetimeEventArgs : EventArgs
	{
		public MvxLifetimeEventArgs(MvxLifetimeEvent lifetimeEvent)
		{
			LifetimeEvent = lifetimeEvent;
		}

		public MvxLifetimeEvent LifetimeEvent { get; private set; }
	}

	public interface IMvxLifetime
	{
		event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;
	}

	public abstract class MvxLifetimeMonitor : IMvxLifetime
	{
		public event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;

		protected void FireLifetimeChange(MvxLifetimeEvent which)
		{
			var handler = LifetimeChanged;
			if (handler != null)
				handler(this, new MvxLifetimeEventArgs(which));
		}
	}
}
