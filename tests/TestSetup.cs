using Xunit;

// The program keeps its storage, caches and host in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
