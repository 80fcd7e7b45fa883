// The engine's stand-in, the game's singletons and the server's ports are shared: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
