using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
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
				TrackSettings.Data settings = gs.GetTrackSettingsData();
				// Defaults of a fresh quick race, before any change.
				Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_3, settings.raceLength);
				Assert.Equal(TrackSettingsConfig.AIFactorType.AUTO, settings.aiFactor);
				// The asserts after loading rely on these edits reaching the game state's own
				// settings.
				settings.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_7;
				settings.flag = TrackSettingsConfig.FlagSettingsType.ALL_FLAGS;

				object save = ((IGameStateSaveable)gs).GetSaveData();
				var loaded = new QuickRaceState(1);
				// A null save is refused, leaving the defaults.
				Assert.False(loaded.NotifyLoad(null));
				Assert.True(loaded.NotifyLoad(save));
				Assert.Equal(TrackSettingsConfig.RaceLengthType.PERCENT_7, loaded.GetTrackSettingsData().raceLength);
				Assert.Equal(TrackSettingsConfig.FlagSettingsType.ALL_FLAGS, loaded.GetTrackSettingsData().flag);

				GSProxy.playerState.GetSettingsData().racePracticeQualify = Settings.PQRSetting.PRACTICE_QUALIFY;
				Assert.Equal(Settings.PQRSetting.PRACTICE_QUALIFY, gs.GetGameStatePolicy().pqrSetting);
				Assert.True(gs.GetGameStatePolicy().shouldAllowStageQualifying);
				// With one player there is exactly one player car.
				Assert.Single(gs.MakeCarList(), c => c.IsPlayerCar());

				// Split screen turns full qualifying into quick qualifying and drops stage qualifying.
				gs.GetQuickRace().SetPlayerCount(2);
				Assert.Equal(Settings.PQRSetting.PRACTICE_QUICK_QUALIFY, gs.GetGameStatePolicy().pqrSetting);
				Assert.False(gs.GetGameStatePolicy().shouldAllowStageQualifying);
				var cars = gs.MakeCarList();
				// The two split-screen players take participant ids -2 and -3.
				Assert.Equal(new[] { -2, -3 }, cars.Where(c => c.IsPlayerCar()).Select(c => c.passport.participant_id.m_val));
				// Both players drive the default driver, so the field is the two of them and the other five.
				Assert.Equal(2 + World.PERSONAS - 1, cars.Count);
				// No persona drives twice.
				Assert.Equal(cars.Count, cars.Select(c => c.passport.persona_id).Distinct().Count());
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
			// Data that is not a wallet save is refused.
			Assert.False(loaded.NotifyLoad(new object()));
			Assert.True(loaded.NotifyLoad(wallet.GetSaveData()));
			Assert.Equal(-500, loaded.GetBalance());
			Assert.Equal(1000, loaded.GetTotalEarnings());

			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				IUpgradeCollection upgrades = GSProxy.gameState.GetUpgrades();
				Assert.False(upgrades.HasUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID));
				upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID);
				upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID);
				// The same upgrade added twice counts twice; none are of the BASE type.
				Assert.Equal(2, upgrades.GetOwnedUpgradeCountByType(DORNEMEX.UpgradeData.UpgradeType.UPGRADE));
				Assert.Equal(0, upgrades.GetOwnedUpgradeCountByType(DORNEMEX.UpgradeData.UpgradeType.BASE));

				var loaded_upgrades = new UpgradeCollection();
				Assert.True(loaded_upgrades.NotifyLoad(((IGameStateSaveable)upgrades).GetSaveData()));
				// Both copies survive the save.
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
				// The band steps 10% a place: place 5 is 50% of 100000.
				Assert.Equal(50000, e.GetPayoutBasedOnFinishPosition(5, 40));
				// Below the band each place drops 40%/35, from 50% at place 5 toward 10% at place
				// 40: place 6 is 48.857%, so 48857.
				Assert.Equal(48857, e.GetPayoutBasedOnFinishPosition(6, 40));
				// Place 39 is 50% - 34 × 40%/35 = 11.143%, so 11143.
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
			// Five raises from 0 are expected to land exactly on the super-state threshold.
			Assert.Equal(MomentumCalculator.SUPER_STATE_THRESHOLD, m);
			// Rank 5 in truck: 5th place raises 1 to 2, while 6th drops 3 to 0.
			Assert.Equal(2, calc.CalcMomentum(new CalcMomemntumParams { momentum = 1, finishPos = 4, rank = 5, league = LeagueType.TRUCK }));
			Assert.Equal(0, calc.CalcMomentum(new CalcMomemntumParams { momentum = 3, finishPos = 5, rank = 5, league = LeagueType.TRUCK }));
			// Momentum does not go below zero: a drop from 1 ends at 0.
			Assert.Equal(0, calc.CalcMomentum(new CalcMomemntumParams { momentum = 1, finishPos = 20, rank = 3, league = LeagueType.XFINITY }));
		}
	}
}
