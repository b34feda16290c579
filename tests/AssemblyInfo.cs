using Xunit;

// The stand-in server takes the fixed port of App.config, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
