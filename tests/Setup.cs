// Engine state is static: the tests run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
