using Xunit;

// The app's IoC and plugin state are process-wide, as on the device: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvaTec.Tests
{
	static class TestProcess
	{
		// The app blocks pool threads while it waits on the network, as it may on a device: enough threads start at once.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			System.Threading.ThreadPool.SetMinThreads(64, 64);
		}
	}
}
