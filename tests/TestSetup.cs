using Xunit;

// The app's IoC and plugin state are process-wide, as on the device: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
