/*
 * Reads and writes the preferred driver for each player and league through the preferred-driver
 * save data taken from GSProxy at construction. Lookups fill an empty slot with a league default
 * before returning it, and every setter targets the league current at the time of the call.
 */
namespace DORNEMEX.GameState
{
	public class SaveDataPlayerDrivers : ISelectedDrivers
	{
		private IPreferredDriverSaveData m_sd;

		public SaveDataPlayerDrivers()
		{
			m_sd = GSProxy.GetPreferredDriverSaveData();
		}

		private static LeagueType get_current_league()
		{
			return DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
		}

		private void set_default_driver( LeagueType lt, int player_idx )
		{
			PersonaId persona_id;
			// The default league value uses GSProxy's default persona; any other league takes the
			// first entry of its own persona list, and the car appearance is derived from
			// whichever persona was chosen.
			if( lt == default(LeagueType) )
				persona_id = GSProxy.GetDefaultPersona().id;
			else
				persona_id = DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider( lt ).personaList[0].id;

			CarAppearanceId appearance = CarAppearanceManager.GetDefaultCarAppearanceForPersona( persona_id );
			m_sd.Set( lt, player_idx, new PreferredDriverInfo( persona_id, appearance ) );
		}

		public ISelectedDriverInfo this[int player_idx]
		{
			get { return GetForLeague( get_current_league(), player_idx ); }
		}

		public ISelectedDriverInfo GetForLeague( LeagueType lt, int player_idx )
		{
			PreferredDriverInfo info = m_sd.Get( lt, player_idx );
			if( info == null )
			{
				set_default_driver( lt, player_idx );
				// Read again after storing the default so the returned object is the stored one,
				// not null.
				info = m_sd.Get( lt, player_idx );
			}
			return info;
		}

		public void Set( int player_idx, PersonaId persona, CarAppearanceId appearance )
		{
			m_sd.Set( get_current_league(), player_idx, new PreferredDriverInfo( persona, appearance ) );
		}

		public void SetDefaultDriver( int player_idx )
		{
			set_default_driver( get_current_league(), player_idx );
		}

		public void InvalidatePlayerChoice( int player_idx )
		{
			// Has the same effect as SetDefaultDriver: the current league's slot is reset to its
			// default.
			set_default_driver( get_current_league(), player_idx );
		}
	}
}
