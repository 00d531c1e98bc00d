/*
 * A one-shot timer: after dueTime milliseconds the callback runs once with state on the default
 * scheduler, unless Dispose cancels it first.
 */
using System.Threading;
using System.Threading.Tasks;
using System;

namespace ObvaTec.Common.Utils
{
	/// <summary>
	/// Since there is no equivalent in this framework, this is a hack based on Task.Delay
	/// </summary>
	sealed class Timer : CancellationTokenSource, IDisposable
	{
		internal Timer(TimerCallback callback, Object state, int dueTime, int period)
		{
			// OnlyOnRanToCompletion skips the callback when the delay is cancelled; the tuple
			// hands callback and state to the continuation as its state argument.
			Task.Delay(dueTime, Token).ContinueWith((t, s) =>
			{
				var tuple = (Tuple<TimerCallback, Object>)s;
				tuple.Item1(tuple.Item2);
			}, Tuple.Create(callback, state), System.Threading.CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		public new void Dispose()
		{
			Cancel();
		}
	}
}
