/*
 * Checks game-state pieces through the World fixture and GSProxy: quick race track settings and
 * their save round trip, how the player count reshapes the race policy and car list, the
 * split-screen season card leader, the wallet and upgrade saves, the event payout curve and the
 * momentum steps. Each World-based test first sets the quick race game mode and then reads that
 * mode's state from GSProxy.gameState. Saves are checked by feeding one object's GetSaveData to a
 * fresh object's NotifyLoad, which returns false for input it cannot use.
 */
using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.DATA
{
	[Collection("DATA")]
	public class QuickRaceAndMoneyTests
	{
		[Fact]
		public void QuickRaceSettingsAreKeptAndShapeTheRace()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				IGameState gs = GSProxy.gameState;
				// settings is the state's own data object, not a copy, so the edits below show up
				// in the save taken next.
				TrackSettings.Data settings = gs.GetTrackSettingsData();
				Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_3, settings.raceLength);
				Assert.Equal(TrackSettingsConfig.AIFactorType.AUTO, settings.aiFactor);
				settings.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_7;
				settings.flag = TrackSettingsConfig.FlagSettingsType.ALL_FLAGS;

				object save = ((IGameStateSaveable)gs).GetSaveData();
				var loaded = new QuickRaceState(1);
				// A fresh state rejects a null save but accepts the real one, which restores the
				// edited race length and flag setting.
				Assert.False(loaded.NotifyLoad(null));
				Assert.True(loaded.NotifyLoad(save));
				Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_7, loaded.GetTrackSettingsData().raceLength);
				Assert.Equal(TrackSettingsConfig.FlagSettingsType.ALL_FLAGS, loaded.GetTrackSettingsData().flag);

				// The policy's pqrSetting follows the player's settings data; with one player,
				// full practice and qualify stays as set and stage qualifying is allowed.
				GSProxy.playerState.GetSettingsData().racePracticeQualify = Settings.PQRSetting.PRACTICE_QUALIFY;
				Assert.Equal(Settings.PQRSetting.PRACTICE_QUALIFY, gs.GetGameStatePolicy().pqrSetting);
				Assert.True(gs.GetGameStatePolicy().shouldAllowStageQualifying);
				Assert.Single(gs.MakeCarList(), c => c.IsPlayerCar());

				// Split screen turns full qualifying into quick qualifying and drops stage qualifying.
				gs.GetQuickRace().SetPlayerCount(2);
				Assert.Equal(Settings.PQRSetting.PRACTICE_QUICK_QUALIFY, gs.GetGameStatePolicy().pqrSetting);
				Assert.False(gs.GetGameStatePolicy().shouldAllowStageQualifying);
				var cars = gs.MakeCarList();
				// Player cars are picked out by IsPlayerCar and must carry participant ids -2 and
				// -3, in that order.
				Assert.Equal(new[] { -2, -3 }, cars.Where(c => c.IsPlayerCar()).Select(c => c.passport.participant_id.m_val));
				// Both players drive the default driver, so the field is the two of them and the other five.
				Assert.Equal(2 + World.PERSONAS - 1, cars.Count);
				// No persona id appears twice in the field.
				Assert.Equal(cars.Count, cars.Select(c => c.passport.persona_id).Distinct().Count());
			}
		}

		[Fact]
		public void SplitScreenSeasonUpdateShowsWhoLedBeforeTheLastRaceAsTheOldLeader()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				IRollingSeasonTracker tracker = GSProxy.gameState.GetRollingSeasonTracker();
				ITrackInfo track_info = w.events[LeagueType.CUP][0].track;
				track_info.Set("_logoTextureSprite", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
				TrackId track = track_info.id;
				// Player 1 wins twice and is 6th last; player 2 is 6th twice and wins last: 80 to 62
				// before the last race.
				foreach (int[] places in new[] { new[] { 0, 5 }, new[] { 0, 5 }, new[] { 5, 0 } })
					for (int p = 0; p < 2; ++p)
						tracker.AddResult(ParticipantId.QUICKRACE_PLAYER_ID[p], track, places[p], null);

				// One points display per player, each with its text, button attach point and
				// animator wired in by field name.
				var displays = new RollingSeasonPointsDisplay[2];
				var root = new GameObject("screen root");
				try
				{
					for (int p = 0; p < 2; ++p)
					{
						var go = new GameObject("display" + p, typeof(Text), typeof(Animator));
						go.transform.SetParent(root.transform);
						var tiles = new GameObject("tiles");
						tiles.transform.SetParent(go.transform);
						displays[p] = go.AddComponent<RollingSeasonPointsDisplay>().Set("m_total_points_display", go.GetComponent<Text>())
							.Set("m_button_attach_point", tiles.transform).Set("m_anim", go.GetComponent<Animator>());
					}
					// The screen stays inactive, so only its card set-up runs.
					var screen_go = new GameObject("screen");
					screen_go.SetActive(false);
					screen_go.transform.SetParent(root.transform);
					// init_rolling_seasons is called by name on the inactive screen, and the
					// animator states it picks are read after one engine step.
					screen_go.AddComponent<SplitScreen_RollingSeasonUpdate>().Set("m_season_displays", displays).Call("init_rolling_seasons");
					EngineLoop.Step();
					// By the totals in the comment above, a win is worth 40 points and 6th is
					// worth 31. Player 1 therefore leads before the last race (80 to 62) and still
					// leads after it (111 to 102); display 0 is the one expected to play Present
					// Leader.
					Assert.True(displays[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Present Leader"));
					Assert.True(displays[1].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("UnPresent Leader"));
				}
				finally
				{
					// DestroyImmediate removes the whole tree at once, displays and screen
					// included, without waiting for a frame.
					UnityEngine.Object.DestroyImmediate(root);
				}
			}
		}

		[Fact]
		public void WalletKeepsEarningsAndUpgradesAreCountedPerTimeOwned()
		{
			var wallet = new Wallet();
			wallet.AddMoney(1000);
			wallet.RemoveMoney(1500);
			// No floor: the balance may go below zero, and spending never lowers the earnings.
			Assert.Equal(-500, wallet.GetBalance());
			Assert.Equal(1000, wallet.GetTotalEarnings());

			var loaded = new Wallet();
			// A plain object is not wallet save data, so the load fails; the real save then
			// restores both the negative balance and the earnings.
			Assert.False(loaded.NotifyLoad(new object()));
			Assert.True(loaded.NotifyLoad(wallet.GetSaveData()));
			Assert.Equal(-500, loaded.GetBalance());
			Assert.Equal(1000, loaded.GetTotalEarnings());

			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				IUpgradeCollection upgrades = GSProxy.gameState.GetUpgrades();
				Assert.False(upgrades.HasUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID));
				// Adding the same upgrade twice keeps two entries: the count by type is 2, and the
				// reloaded collection owns two upgrades.
				upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID);
				upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID);
				Assert.Equal(2, upgrades.GetOwnedUpgradeCountByType(DORNEMEX.UpgradeData.UpgradeType.UPGRADE));
				Assert.Equal(0, upgrades.GetOwnedUpgradeCountByType(DORNEMEX.UpgradeData.UpgradeType.BASE));

				var loaded_upgrades = new UpgradeCollection();
				Assert.True(loaded_upgrades.NotifyLoad(((IGameStateSaveable)upgrades).GetSaveData()));
				Assert.Equal(2, loaded_upgrades.GetOwnedUpgrades().Length);
			}
		}

		[Fact]
		public void EventPayoutFallsAcrossTheTopBandThenToLastPlace()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				EventInfo e = w.events[LeagueType.CUP][0];
				// Winnings 100000; the top 5 places fall from 100% to 50%, then down to 10% at last.
				Assert.Equal(100000, e.GetPayoutBasedOnFinishPosition(0, 40));
				// Positions are zero-based. Past the top band, the asserted values fit a straight
				// drop of 40000 over 35 places, about 1142.86 each, rounded to the nearest unit.
				// Place 6 gives 50000 - 1142.86 = 48857, and place 39 gives 50000 - 34 × 1142.86 =
				// 11143, so the 10% mark would fall at position 40, one past last.
				Assert.Equal(50000, e.GetPayoutBasedOnFinishPosition(5, 40));
				Assert.Equal(48857, e.GetPayoutBasedOnFinishPosition(6, 40));
				Assert.Equal(11143, e.GetPayoutBasedOnFinishPosition(39, 40));
			}
		}

		[Fact]
		public void MomentumClimbsOnGoodFinishesAndCollapsesOnABadOne()
		{
			var calc = new MomentumCalculator();
			int m = 0;
			// Rank 4 (B) in cup: 10th or better raises momentum by one, 11th or worse drops it by three.
			for (int i = 0; i < 5; ++i)
				m = calc.CalcMomentum(new CalcMomemntumParams { momentum = m, finishPos = 9, rank = 4, league = LeagueType.CUP });
			// Each result is fed back in as the next momentum, so five 10th places starting from
			// zero must land on the threshold.
			Assert.Equal(MomentumCalculator.SUPER_STATE_THRESHOLD, m);
			// A rank-5 truck driver moves up on 5th place (finishPos 4), but from 3 ends at 0 on
			// 6th place (finishPos 5). For that rank, the line between gain and loss therefore
			// lies between 5th and 6th.
			Assert.Equal(2, calc.CalcMomentum(new CalcMomemntumParams { momentum = 1, finishPos = 4, rank = 5, league = LeagueType.TRUCK }));
			Assert.Equal(0, calc.CalcMomentum(new CalcMomemntumParams { momentum = 3, finishPos = 5, rank = 5, league = LeagueType.TRUCK }));
			Assert.Equal(0, calc.CalcMomentum(new CalcMomemntumParams { momentum = 1, finishPos = 20, rank = 3, league = LeagueType.XFINITY }));
		}
	}
}
