using Xunit;

// The engine stand-in has one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
