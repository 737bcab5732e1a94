using System.IO;
using DORNEMEX;
using Steamworks;
using Xunit;

namespace Game.Tests.ONLINE
{
	public class PlatformTests
	{
		static void ensure_platform()
		{
			CORE.BootTests.Boot();
			SteamStandIn.Reset();
		}

		[Fact]
		public void Achievements_AreStoredThroughThePlatform_OnceTheUsersStatsAreAskedFor()
		{
			ensure_platform();
			try
			{
				SteamStandIn.SignIn(76561198000000001, "Alice");
				// The user's session is begun before the award is made.
				Online.Run(PlatformProxy.platformUserFeatures.UserBegin());
				Assert.Equal("Alice", PlatformProxy.platformUserFeatures.GetUserInfo().name);
				AwardManager.NotifyAwardCompleted(AwardType.FIFTY_RACES);
				Assert.Equal(new[] { "FIFTY_RACES" }, SteamStandIn.StoredAchievements);
				Online.Run(PlatformProxy.platformUserFeatures.UserEnd());
			}
			finally
			{
				SteamStandIn.Reset();
			}
		}

		[Fact]
		public void Dlc_UnlocksOnlyWhatTheSteamUserOwns()
		{
			ensure_platform();
			// A unique temporary folder keeps separate runs from sharing unlock files.
			string dir = Path.Combine(Path.GetTempPath(), "online-dlc-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "DLC"));
			File.WriteAllLines(Path.Combine(dir, "DLC", "unlock_pack1.txt"), new[] { "car:42" });
			File.WriteAllLines(Path.Combine(dir, "DLC", "unlock_pack2.txt"), new[] { "car:43" });
			string install_dir = SteamStandIn.InstallDir;
			SteamStandIn.InstallDir = dir;
			try
			{
				// Each DLC name carries the name of its unlock file in parentheses.
				SteamStandIn.AddDLC(1001, "Pack One (unlock_pack1)");
				SteamStandIn.AddDLC(1002, "Pack Two (unlock_pack2)");
				SteamStandIn.SignIn(76561198000000001, "Alice");
				DLCUnlockManager unlocks = DLCUnlockManager.isInstantiated ? DLCUnlockManager.Instance : new DLCUnlockManager();
				IPlatformDLCLoader loader = PlatformProxy.platformFeatures.GetDLCLoader();

				// Nothing is owned yet, so no DLC paths are found and nothing is unlocked.
				Online.Run(DLCManager.ForceUpdateDLC());
				Assert.Empty(loader.GetAllDLCPaths());
				Assert.False(unlocks.IsUnlocked("car", "42"));

				SteamStandIn.Own(1001);
				Assert.True(loader.IsNewDLCAvailable());
				Online.Run(DLCManager.UpdateDLC());
				// The category is given in upper case here and in lower case above.
				Assert.True(unlocks.IsUnlocked("CAR", "42"));
				Assert.False(unlocks.IsUnlocked("car", "43"));
				Assert.False(loader.IsNewDLCAvailable());
			}
			finally
			{
				SteamStandIn.InstallDir = install_dir;
				SteamStandIn.Reset();
				// A forced update after the reset drops the test's unlocks before the folder is
				// deleted.
				Online.Run(DLCManager.ForceUpdateDLC());
				Directory.Delete(dir, true);
			}
		}
	}
}
