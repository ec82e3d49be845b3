using Xunit;

// Label layouts are shared objects and the database is one for all: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
