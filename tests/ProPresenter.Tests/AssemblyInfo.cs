using Xunit;

// The tests share the program's static state (preferences, CommonPaths), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
