// The game's singletons, PlayerPrefs and the engine stand-in's frame loop are process-wide: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
