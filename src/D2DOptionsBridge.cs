using DORNEMEX.GameState;

/// <summary>
/// Carries the player's settings into the physics options. The same settings apply to every local
/// player and controller; a controller's pad and wheel values are both given, the library uses the
/// ones of the device it drives with.
/// </summary>
public static class D2DOptionsBridge
{
	/// <summary>
	/// A settings override (multiplayer lobby) decides when it sets stability help; otherwise the
	/// player's setting does.
	/// </summary>
	public static bool GetStabiltyHelp(Settings.Data settings, ISettingsOverrider overrider)
	{
		if (overrider != null)
		{
			SettingsOverrides o = overrider.GetSettingsOverrides();
			if (o.stabilityHelp.HasValue) return o.stabilityHelp.Value;
		}
		return settings.stabilityHelp;
	}

	public static void AddInitialOptions(NHostData.IOptionsProvider options)
	{
		COptionsProvider o = (COptionsProvider)options;
		Settings.Data s = GSProxy.playerState.GetSettingsData();
		bool stability = GetStabiltyHelp(s, GSProxy.gameState.GetSettingsOverrider());
		int players = CarList.GetGlobal().CountPlayers();
		for (int i = 0; i < players; ++i)
		{
			o.SetPlayerBool(i, "stability_help", stability);
			o.SetPlayerBool(i, "automatic_transmission", s.automaticTransmission);
			o.SetPlayerBool(i, "draft_meter", s.draftMeter);
			o.SetControllerReal(i, "steering_sensitivity", s.steeringSensitivity);
			o.SetControllerReal(i, "brake_sensitivity", s.brakeSensitivity);
			o.SetControllerReal(i, "throttle_sensitivity", s.throttleSensitivity);
			o.SetControllerReal(i, "steering_range", s.steeringRange);
			o.SetControllerReal(i, "wheel_steering_sensitivity", s.wheelSteeringSensitivity);
			o.SetControllerReal(i, "wheel_brake_sensitivity", s.wheelBrakeSensitivity);
			o.SetControllerReal(i, "wheel_throttle_sensitivity", s.wheelThrottleSensitivity);
			o.SetControllerBool(i, "wheel_clutch", s.wheelClutchOn);
			o.SetControllerBool(i, "wheel_force_effects", s.wheelForceEffectsOn);
		}
	}
}
