// The tests run one at a time: the browsers' cookie cleanings share static settings, and a running
// browser is found by its process name, which the tests' stand-in browser processes share.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
