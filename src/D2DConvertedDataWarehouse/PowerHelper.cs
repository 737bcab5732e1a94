/*
 * Scales initial power and power fade by career upgrade progress, but only when the game-state
 * policy enables shouldAdjustInitialPowerBasedOnUpgrades and career progress exists.
 * GetPowerMultiplier passes DORNEMEXMath.Interpolate the career multiplier, 1.0 and the upgrade
 * percent, falling back to a percent of 1.0. GetPowerFadeMultiplier passes 1.0, the career fade
 * multiplier and one minus the upgrade percent, falling back to 0.0. Game state is read anew on
 * each call.
 */
namespace D2DConvertedDataWarehouse
{
	class PowerHelper
	{
		static bool modulate_initial_power_by_upgrades()
		{
			return DORNEMEX.GameState.GSProxy.gameState.GetGameStatePolicy().shouldAdjustInitialPowerBasedOnUpgrades;
		}

		public static float GetPowerMultiplier( float career_multiplier = 1.04f )
		{
			DORNEMEX.GameState.ICareerProgress cp = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
			float upgrade_percent = modulate_initial_power_by_upgrades() && cp != null ? cp.GetUpgradePercent() : 1.0f;

			return DORNEMEXMath.Interpolate( career_multiplier, 1.0f, upgrade_percent );
		}

		public static float GetPowerFadeMultiplier( float career_power_fade_multiplier = 1.0f )
		{
			DORNEMEX.GameState.ICareerProgress cp = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
			float upgrade_percent = modulate_initial_power_by_upgrades() && cp != null ? 1.0f - cp.GetUpgradePercent() : 0.0f;

			return DORNEMEXMath.Interpolate( 1.0f, career_power_fade_multiplier, upgrade_percent );
		}

		public static float GetPowerFadeBase()
		{
			return modulate_initial_power_by_upgrades() && DORNEMEX.GameState.GSProxy.gameState.GetUpgrades() != null ? 2.0f : 0.0f;
		}
	}
}
