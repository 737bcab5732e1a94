// The game's singletons, PlayerPrefs and the engine stand-in's frame loop are process-wide: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class TestEnvironment
	{
		// Saves, settings and the user folder go to a fresh folder for each run, not the machine's.
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(dir);
			System.Environment.SetEnvironmentVariable("USERPROFILE", dir);
			System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dir);
		}
	}
}
