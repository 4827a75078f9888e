using Xunit;

// The SDK and the CMS stand-in keep process-wide state (settings, stores): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
