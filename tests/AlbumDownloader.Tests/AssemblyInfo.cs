using Xunit;

// The tests share the program's settings, download list and window: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
