/*
 * Checks, on a RaceFixture's provider set-up, how GarageSetupManager and CarDataProvider hand out
 * garage setups. Each test builds the fixture in a using block, so its providers and world are
 * torn down afterwards. Tests that change the player's stability-help setting put it back in a
 * finally, even when an assertion fails. The first test saves a custom setup through one manager,
 * reads it back through a second manager on the same track, and then asks the provider for setups
 * by car number.
 */
using D2DConvertedDataWarehouse;
using DORNEMEX;
using DORNEMEX.GameState;
using NHostData;
using Xunit;

namespace Game.Tests.PHYS
{
	/// <summary>
	/// Tests in one xUnit collection run one at a time, and each fixture replaces process-wide
	/// statics such as the provider manager, car list and options hub.
	/// </summary>
	[Collection("PHYS")]
	public class GarageSetupTests
	{
		[Fact]
		public void TheGarageStartsFromTheTweakedDefaultAndKeepsTheCustomRaceSetup()
		{
			using (new RaceFixture("Atlanta", LeagueType.CUP, 1, 1))
			{
				Settings.Data settings = GSProxy.playerState.GetSettingsData();
				bool old_help = settings.stabilityHelp;
				// Help is off, so more than the default setup is offered, unlike the last test.
				settings.stabilityHelp = false;
				try
				{
					CarDataProvider cdp = CarDataProvider.GetGlobal();
					GarageSetup def = cdp.GetDefaultPlayerSetup();
					Assert.Equal(0.1f, def.trim);

					var track = new TrackId();
					var gsm = new GarageSetupManager(track, def, 1);
					Assert.Equal(3, gsm.GetNumSetups(0));
					while (gsm.GetCurrentSetupInfo(0).slot != GarageSetupWarehouse.Slot.Race) gsm.ChangeSelectedSetup(0, 1);
					GarageSetup custom = def;
					custom.trim = 0.3f;
					gsm.SetCurrentSetup(0, custom);

					// A second manager on the same track sees the saved trim of 0.3 in the Race
					// slot one step on, while its default stays at 0.1.
					var again = new GarageSetupManager(track, def, 1);
					again.ChangeSelectedSetup(0, 1);
					Assert.Equal(GarageSetupWarehouse.Slot.Race, again.GetCurrentSetupInfo(0).slot);
					Assert.Equal(0.3f, again.GetCurrentSetupInfo(0).setup.trim);
					Assert.Equal(0.1f, again.GetDefaultGarageSetup().trim);

					// The physics library asks by car: the player car gets the player setup, others
					// the tweaked AI setup.
					cdp.SetPlayerSetup(0, again.GetCurrentSetupInfo(0).setup);
					GarageSetup got;
					((ICarDataProvider)cdp).GetSetupByCarNumber(out got, 0);
					Assert.Equal(0.3f, got.trim);
					((ICarDataProvider)cdp).GetSetupByCarNumber(out got, 1);
					// Car 1 is the AI car, so it gets the AI setup, recognised here by its 32
					// right-front tire pressure.
					Assert.Equal(32f, got.wheel_rf.tire_pressure);
				}
				finally
				{
					settings.stabilityHelp = old_help;
				}
			}
		}

		/// <summary>
		/// Split screen: each player's car is given that player's setup.
		/// </summary>
		[Fact]
		public void EachPlayersCarGetsThatPlayersSetup()
		{
			// Two humans and one AI: cars 0 and 1 are the players' cars.
			using (new RaceFixture("Atlanta", LeagueType.CUP, 2, 1))
			{
				CarDataProvider cdp = CarDataProvider.GetGlobal();
				GarageSetup custom = cdp.GetDefaultPlayerSetup();
				custom.trim = 0.3f;
				cdp.SetPlayerSetup(1, custom);
				GarageSetup got;
				((ICarDataProvider)cdp).GetSetupByCarNumber(out got, 1);
				Assert.Equal(0.3f, got.trim);
				((ICarDataProvider)cdp).GetSetupByCarNumber(out got, 0);
				// Player 0's car keeps the default 0.1, so setting player 1's setup changed car 1
				// alone.
				Assert.Equal(0.1f, got.trim);
			}
		}

		[Fact]
		public void WithStabilityHelpOnlyTheDefaultSetupIsOffered()
		{
			using (new RaceFixture("Kentucky", LeagueType.XFINITY, 1, 1))
			{
				Settings.Data settings = GSProxy.playerState.GetSettingsData();
				bool old_help = settings.stabilityHelp;
				settings.stabilityHelp = true;
				try
				{
					GarageSetup def = CarDataProvider.GetGlobal().GetDefaultPlayerSetup();
					Assert.Equal(3.5f, def.rear_end_ratio);
					// The manager is built with 2 and queried for index 1.
					var gsm = new GarageSetupManager(new TrackId(), def, 2);
					Assert.Equal(1, gsm.GetNumSetups(1));
					Assert.False(gsm.AreMultipleSetupsAvailable());
					Assert.False(gsm.GetCurrentSetupInfo(1).adjustable);
					// With one setup, stepping back stays on "Default".
					gsm.ChangeSelectedSetup(1, -1);
					Assert.Equal("Default", gsm.GetCurrentSetupInfo(1).name);
				}
				finally
				{
					settings.stabilityHelp = old_help;
				}
			}
		}
	}
}
