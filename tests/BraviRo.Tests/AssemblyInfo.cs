using Xunit;

// The tests share the simulated mouse and the Project folders, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
