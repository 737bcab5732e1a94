using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Challenge_MachSelection;
using DORNEMEX.Utility.Coroutines;
using Newtonsoft.Json;
using Xunit;

namespace Game.Tests.DATA
{
	[Collection("DATA")]
	public class ChallengeTests
	{
		/// <summary>
		/// The game's scenario folder (ScenarioWarehouse's default pack), under the tests' data folder.
		/// </summary>
		static readonly string DIR = Path.Combine(PlatformStreaminorriLioHelper.GetPath(PlatformStreaminorriLioHelper.Location.Common), "Scenarios");

		/// <summary>
		/// A scenario file as the pack reads it: the player in car 10 against car 11 at the event.
		/// </summary>
		static string write_scenario(string name, EventId event_id)
		{
			var data = new DORNEMEXScenario.SerializedData
			{
				name = name,
				lap_count = 10,
				event_id = event_id,
				league = LeagueType.CUP,
				serialized_cars = new[]
				{
					new DORNEMEXScenarioCar.SerializedData { name = "player", driver_number = 10, is_player = true },
					new DORNEMEXScenarioCar.SerializedData { name = "rival", driver_number = 11 },
				},
			};
			Directory.CreateDirectory(DIR);
			File.WriteAllText(Path.Combine(DIR, name + ".scenario"), JsonConvert.SerializeObject(data));
			return name;
		}

		/// <summary>
		/// A standard pack of the scenario files, loaded, held by the warehouse (made when the test
		/// made none) and set as the challenge mode's current pack at its first scenario.
		/// </summary>
		static ScenarioPack play_pack(List<string> paths, bool made_warehouse)
		{
			var pack = new ScenarioPack(new ScenarioPackConfiguration
			{
				id = Reflect.Id<ScenarioPackId>("DATA_PACK"), asset_bundle_path = DIR, set = ScenarioSet.Standard, scenario_paths = paths,
			});
			Reflect.Run(pack.LoadPackScenarios());
			if (made_warehouse) new ScenarioWarehouse();
			((List<ScenarioPack>)ScenarioWarehouse.Instance.Get("m_packs")).Add(pack);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
			IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
			sm.SetCurrentPack(pack);
			sm.SetCurrentScenario(0);
			return pack;
		}

		[Fact]
		public void ChallengeIsPlayedCompletedAndUnlocksTheNextOne()
		{
			// The unlock's id is its index in the unlock list; 100 speed points and one race open
			// scenario 1.
			ChallengeUnlockInfo unlock = Reflect.Asset<ChallengeUnlockInfo>("_id", 0, "_priority", 1, "_speedPoints", 100, "_numberOfRaces", 1, "_unlock_idx", 1);
			bool made_warehouse = !ScenarioWarehouse.isInstantiated;
			try
			{
				using (var w = new World(unlock))
				{
					EventInfo e = w.events[LeagueType.CUP][0];
					var paths = new List<string> { write_scenario("data-first", e.id), write_scenario("data-second", e.id) };
					ScenarioPack pack = play_pack(paths, made_warehouse);
					IScenarioPack ipack = pack;
					Assert.Equal(2, ipack.GetNumberOfScenarios());
					Assert.False(ipack.IsScenarioUnlocked(1));

					IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
					Reflect.Run(sm.PrepareToLaunchScenario());
					List<CarEntry> cars = GSProxy.gameState.MakeCarList();
					Assert.Equal(new[] { 10, 11 }, cars.Select(c => c.driver_number));
					Assert.True(cars[0].IsPlayerCar());

					// The challenge is won: it is recorded, and the race counts for the player.
					Assert.False(sm.IsCurrentScenarioComplete());
					sm.SetCurrentScenarioCompleted();
					Assert.True(sm.IsScenarioCompleted(pack.id, 0));
					var rrh = new RaceResultsHandler(e.track.id, e.id, GSProxy.playerState.GetTrackRecord(LeagueType.CUP, e.track.id));
					rrh.GetPlayerResult().SynthesizeFakeRaces(1, 90);
					GSProxy.UpdateRaceCompleteData(rrh);
					Assert.Equal(1, GSProxy.playerState.GetTrackRecord(LeagueType.CUP, e.track.id).races);

					new ChallengeUnlockManager();
					try
					{
						Assert.Null(ChallengeUnlockManager.CheckForChallenge());
						GSProxy.playerState.SetPlayerSpeedPoints(100);
						Assert.Same(unlock, ChallengeUnlockManager.CheckForChallenge());
						Assert.Null(ChallengeUnlockManager.CheckForChallenge());
					}
					finally { ChallengeUnlockManager.Instance.Destroy(); }
					Reflect.Run(pack.LoadPackScenarios());
					Assert.True(ipack.IsScenarioUnlocked(1));

					// A scenario file that reads as nothing is skipped, and the unlock still opens the
					// scenario of its path.
					File.WriteAllText(Path.Combine(DIR, "data-empty.scenario"), "null");
					paths.Insert(0, "data-empty");
					Reflect.Run(pack.LoadPackScenarios());
					Assert.Equal(2, ipack.GetNumberOfScenarios());
					Assert.Equal(0, ipack.GetScenarioIdx(1));
					Assert.True(ipack.IsScenarioUnlocked(0));
					Assert.False(ipack.IsScenarioUnlocked(1));

					// The completion is kept in the challenge state's save data.
					var saved = new ChallengeState();
					Assert.True(saved.NotifyLoad(((IGameStateSaveable)w.proxy.Get("m_challenge_state")).GetSaveData()));
					Assert.True(saved.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, 0));
				}
			}
			finally
			{
				if (made_warehouse && ScenarioWarehouse.isInstantiated) ScenarioWarehouse.Instance.Destroy();
			}
		}

		[Fact]
		public void AMissingRewardMovieLeavesTheChallengeListWaitingForTheNextPress()
		{
			var history = new DORNEMEX.UI.UIScreenHistory();
			bool made_warehouse = !ScenarioWarehouse.isInstantiated;
			try
			{
				using (var w = new World())
				{
					ScenarioPack pack = play_pack(new List<string> { write_scenario("data-movie", w.events[LeagueType.CUP][0].id) }, made_warehouse);
					GSProxy.gameState.GetScenarioManager().SetCurrentScenarioCompleted();
					((IScenarioPack)pack).GetScenario(0).m_display.rewardVideoName = "missing";

					// A completed challenge with a reward movie: A plays the movie, which is not there.
					IMachScreenHandler screen = new Challenge_MachSelectionHandler(null, 0);
					screen.Init(new Game.Tests.UI.FakeScreen());
					Reflect.Run(screen.TransitionOn());
					var update = new NestedCoroutineIterator(screen.Update());
					Assert.True(update.MoveNext());
					screen.NotifyInput(new MachUIInputState { ACCEPT_BTN = true });
					var press = new System.Threading.Thread(() => { try { update.MoveNext(); } catch (System.Exception) { } }) { IsBackground = true };
					press.Start();
					Assert.True(press.Join(10000), "the screen stopped answering");
					Assert.Null(((Challenge_MachSelectionHandler)screen).GetReturnValue());
				}
			}
			finally
			{
				if (made_warehouse && ScenarioWarehouse.isInstantiated) ScenarioWarehouse.Instance.Destroy();
				history.Destroy();
			}
		}
	}
}
