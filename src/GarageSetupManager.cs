/*
 * Builds a cycling list of garage setups for each player on the current track and league, and
 * tracks which one is selected. The constructor reads the league from global options, then calls
 * load. For each player, load adds the default setup first and, unless stability help is on, adds
 * the stored Race and Qualify setups from the warehouse. SetCurrentSetup writes edits back to the
 * warehouse under a key of track, league, player index and slot. Player indices must be below the
 * max_players given to the constructor.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using NHostData;
using System.Collections.Generic;							// List<>

public class GarageSetupManager
{
	/// Public methods-----------------------------------------------------

	public GarageSetupManager(TrackId track, GarageSetup default_setup, int max_players)
	{
		// The track and league are captured once and used by make_key for every warehouse read and
		// write, so later option changes do not move the keys.
		m_track = track;
		m_league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
		m_default_setup = default_setup;

		load(default_setup, max_players);
	}

	#region Data Structures

	/// <summary>
	/// Holds one player's choosable setups and the index of the selected one.
	/// </summary>
	private class PlayerInfo
	{
		public PlayerInfo()
		{
			setups = new List<EditorInfo>();
			current_idx = 0;
		}

		public void advance_idx(int amt)
		{
			// Adding Count before the modulo keeps the index non-negative for steps down to
			// -Count. For example, with Count 3, index 0 and step -1: (0 - 1 + 3) % 3 = 2. A step
			// below -Count can still give a negative index. Count is at least 1 after load,
			// because the default setup is always added.
			current_idx = (current_idx + amt + setups.Count) % setups.Count;
		}

		public List<EditorInfo> setups;
		public int current_idx;
	}

	public class EditorInfo
	{
		public EditorInfo(GarageSetup setup, string name, GarageSetupWarehouse.Slot slot)
		{
			this.setup = setup;
			this.name = name;
			// Only the default entry uses the Invalid slot, so it is the only entry that is not
			// adjustable.
			this.adjustable = slot != GarageSetupWarehouse.Slot.Invalid;
			this.slot = slot;
		}

		public GarageSetup setup;
		public string name;
		public bool adjustable;
		public GarageSetupWarehouse.Slot slot;
	}

	#endregion

	public EditorInfo GetCurrentSetupInfo(int player_idx)
	{
		PlayerInfo pi = m_player[player_idx];
		return pi.setups[pi.current_idx];
	}

	public void SetCurrentSetup(int player_idx, GarageSetup setup)
	{
		// edit_info is the entry stored in the player's list, so the new setup shows in later
		// GetCurrentSetupInfo calls without a reload.
		EditorInfo edit_info = GetCurrentSetupInfo(player_idx);
		GarageSetupWarehouse warehouse = GSProxy.gameState.GetGarageSetupWarehouse();
		GarageSetupWarehouse.Value data = new GarageSetupWarehouse.Value(setup);

		edit_info.setup = setup;
		warehouse.SetSetup(make_key(edit_info.slot, player_idx), data);
	}

	public GarageSetup GetDefaultGarageSetup()
	{
		return m_default_setup;
	}

	public int GetNumSetups(int player_idx)
	{
		PlayerInfo pi = m_player[player_idx];
		return pi.setups.Count;
	}

	public void ChangeSelectedSetup(int player_idx, int delta)
	{
		m_player[player_idx].advance_idx(delta);
	}

	public bool AreMultipleSetupsAvailable()
	{
		// Checks player 0 only. With stability help on, each player has just the default entry, so
		// this returns false.
		return GetNumSetups(0) > 1;
	}

	#region internal implementation

	/// <summary>
	/// Returns true only when the player's setting asks for the custom race setup and no overrider
	/// explicitly sets allowCustomRaceSetup to false. An unset override does not block it.
	/// </summary>
	static private bool should_initial_selection_be_custom_race()
	{
		bool should_use_custom_race = GSProxy.playerState.GetSettingsData().useCustomRaceSetup;
		if (!should_use_custom_race)
		{
			return false;
		}
		ISettingsOverrider overrider = GSProxy.gameState.GetSettingsOverrider();
		if (overrider != null)
		{
			SettingsOverrides overrides = overrider.GetSettingsOverrides();
			if (overrides.allowCustomRaceSetup.HasValue && !overrides.allowCustomRaceSetup.Value)
			{
				return false;
			}
		}
		return true;
	}

	GarageSetupWarehouse.Key make_key(GarageSetupWarehouse.Slot slot, int player_idx)
	{
		return new GarageSetupWarehouse.Key(m_track, m_league, player_idx, slot);
	}

	void load(GarageSetup default_setup, int max_players)
	{
		// The order sets the list layout: Default at 0, Race at 1 and Qualify at 2.
		GarageSetupWarehouse.Slot[] slot_order = new [] { GarageSetupWarehouse.Slot.Race, GarageSetupWarehouse.Slot.Qualify };
		DORNEMEX.GameState.Settings.Data settings = GSProxy.playerState.GetSettingsData();
		GarageSetupWarehouse warehouse = GSProxy.gameState.GetGarageSetupWarehouse();
		GarageSetupWarehouse.Value default_value = new GarageSetupWarehouse.Value(default_setup);
		
		m_player = new PlayerInfo[max_players];
		for (int idx = 0; idx < m_player.Length; ++idx)
		{
			PlayerInfo pi = new PlayerInfo();
			m_player[idx] = pi;

			// Add the Default setup.
			pi.setups.Add(new EditorInfo(default_setup, "Default", GarageSetupWarehouse.Slot.Invalid));

			// See if we've got current setups.
			// If we do, then set the current setup to be the Custom Race one.
			if (!settings.stabilityHelp)
			{
				for (int slot_idx = 0; slot_idx < slot_order.Length; ++slot_idx)
				{
					GarageSetupWarehouse.Slot slot = slot_order[slot_idx];
					// The default value is passed with the key on every lookup, and the returned
					// value's setup is shown for that slot.
					GarageSetupWarehouse.Value value = warehouse.GetSetup(default_value, make_key(slot, idx));
					pi.setups.Add(new EditorInfo(value.setup, warehouse.GetSetupName(slot), slot));

					if (slot == GarageSetupWarehouse.Slot.Race)
					{
						if (should_initial_selection_be_custom_race())
						{
							// Points at the Race entry just appended, which is index 1 because
							// Default sits at 0.
							pi.current_idx = pi.setups.Count - 1;	//since just added
						}
					}
				}
			}
		}
	}

	PlayerInfo[] m_player;					//Setups.
	TrackId m_track;						//Track.
	LeagueType m_league;					//Series.
	GarageSetup m_default_setup;			//Default setup.

	#endregion
}
