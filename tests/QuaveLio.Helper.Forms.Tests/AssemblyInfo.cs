using Xunit;

// Windows Forms state (the shared ButtonEx style, timers, open forms) is not for parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
