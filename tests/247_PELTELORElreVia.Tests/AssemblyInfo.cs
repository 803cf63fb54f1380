using Xunit;

// The tests share one running program (its project, device repository and online layer): they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
