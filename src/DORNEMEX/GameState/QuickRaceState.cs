/*
 * Provides driver selection and the game state for offline one- and two-player quick races.
 * QuickRacePersonaList reads each player's choice from the saved preferred drivers, resets any
 * choice whose base persona is missing from the current league, and hands the resulting ids to its
 * championship persona list base. DriverSelectionInitializedFromSaveData copies the saved choices
 * for every league once and then changes only its own copy. QuickRaceState owns a
 * QuickRacePersonaList sized to the player count, wraps it in a data provider, adapts the
 * qualifying policy for split screen, builds the car list from the selected drivers, and saves and
 * loads its track settings.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX.GameState
{    
    /// <summary>
    /// Custom personas for all players, used during offline play.
    /// </summary>
    public class QuickRacePersonaList : ChampionshipPersonaList, ISelectedDrivers
    {
        private SaveDataPlayerDrivers m_savedata_players;
        private PersonaId[] m_base_persona_id = null;

        public QuickRacePersonaList( int player_count )
        {
            m_savedata_players = new SaveDataPlayerDrivers();
            m_base_persona_id = new PersonaId[ player_count ];
            
            update_player_personas();
        }
        
        private static bool is_valid_base_persona( PersonaId base_persona )
        {
			// The custom player id is accepted without a league lookup; every other id must be
			// found in the current league's persona list.
			if( base_persona == PersonaId.CUSTOM_PLAYER_ID )
				return true;
			
            var per = GameDataManager.GetLeagueData().personaList.GetById( base_persona );
            return per != null;
        }
        
        private void update_player_persona( int player_idx )
        {
            // An invalid choice is replaced by the league default in save data and then read
            // again, so the stored default is what gets used.
            var driver_info = m_savedata_players[player_idx];
            if( !is_valid_base_persona( driver_info.base_persona_id ) )
            {
                m_savedata_players.InvalidatePlayerChoice(player_idx);
                driver_info = m_savedata_players[player_idx];
            }
            
            m_base_persona_id[player_idx] = driver_info.base_persona_id;
        }
        
        private void update_player_personas()
        {
            for( int i=0; i<m_base_persona_id.Length; ++i )
                update_player_persona(i);

            // The base receives the whole array once, after every player has been checked.
            UpdatePlayerSelection(m_base_persona_id);
        }

        ISelectedDriverInfo ISelectedDrivers.this[int player_idx]
        {
            // Returns the current league's saved choice without validating it.
            get { return m_savedata_players[player_idx]; }
        }

        ISelectedDriverInfo ISelectedDrivers.GetForLeague( LeagueType t, int player_idx )
        {
	        return m_savedata_players.GetForLeague(t,player_idx);
        }
        
        void ISelectedDrivers.Set(int player_idx, PersonaId base_persona_id, CarAppearanceId appearance)
        {
            m_savedata_players.Set(player_idx,base_persona_id,appearance);
            // Only the changed player is re-validated, but the full array is passed on so the base
            // sees every player.
            update_player_persona(player_idx);
            UpdatePlayerSelection(m_base_persona_id);
        }
        
        public void OnLeagueChanged()
        {
            update_player_personas();
        }
    }

    /// <summary>
    /// Naive version of ISelectedDrivers which
    /// initializes in the same manner as SaveDataPlayerDrivers,
    /// but which will not alter its state until it's modified through the ISelectedDrivers interface.
    /// </summary>
    public class DriverSelectionInitializedFromSaveData : ISelectedDrivers
    {
        PreferredDriverInfoForPlayer[] m_player_driver;
        public DriverSelectionInitializedFromSaveData()
        {
            // Two players, each holding three league slots through PreferredDriverInfoForPlayer.
            m_player_driver = new PreferredDriverInfoForPlayer[2];
            init_from_savedata();
        }
        
        private static LeagueType get_current_league()
        {
            return DORNEMEX.Types.BaseMonoSingleton<LeagueManager,ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
        }
        
        private void init_from_savedata()
        {
            // Reading through SaveDataPlayerDrivers fills any empty save slot with the league
            // default, so construction can write to save data; the copies made below are new
            // objects, so later Set calls never reach save data.
            var sd = new SaveDataPlayerDrivers();
            
            for( int i=0; i<m_player_driver.Length; ++i )
            {
                var player_di = new PreferredDriverInfoForPlayer();
                for( int j=0; j<player_di.by_league.Length; j++ )
                {
                    ISelectedDriverInfo info = sd.GetForLeague( (LeagueType)j, i );
                    player_di.by_league[j]   = new PreferredDriverInfo( info.base_persona_id, info.appearance_id );
                }
                
                m_player_driver[i] = player_di;
            }
        }

        public void OnLeagueChanged()
        {
            // Reloading discards any choices set through this object.
            init_from_savedata();
        }

        ISelectedDriverInfo ISelectedDrivers.this[int i]
        {
            get
            {
				var me = this as ISelectedDrivers;
                // Looks up the league current at each read, so the result follows a league change
                // even before OnLeagueChanged runs.
                return me.GetForLeague( get_current_league(), i );
            }
        }
        
        ISelectedDriverInfo ISelectedDrivers.GetForLeague( LeagueType lt, int player_idx )
        {
            return m_player_driver[player_idx].by_league[(int)lt];
        }

        void ISelectedDrivers.Set( int player_idx, PersonaId p, CarAppearanceId c )
        {
            // Stores a fresh object in the current league's slot of the local copy only.
            m_player_driver[player_idx].by_league[(int)get_current_league()] = new PreferredDriverInfo( p, c );
        }
    }

    // this one gives our 1 or 2 player quick races their own personalized state
    // QuickRaceState is a lot more specialized than the other ISelectedDrivers-only game states
    public class QuickRaceState : BaseGameState
        , IGameStateSaveable
        , IQuickRace
    {
		[System.Serializable]
		private class QuickRaceStateSaveable
		{
			public object trackSettings;
		}
	
		private QuickRacePersonaList m_persona_list;
		private IGameDataProvider  m_game_data_provider;
		private IStageResultHandler m_stage_result_handler;
		private int m_player_cnt;
		private GameStatePolicy m_policy;

		public QuickRaceState(int player_cnt)
	    {
			m_policy = BaseGameState.make_default_policy();
			//set the default for the stage result handler
			m_stage_result_handler = new SimpleStageResultHandler();
			set_player_cnt( player_cnt );
		}

		public IGameState gameState
		{
			get { return this; }
		}

        override public GameStatePolicy GetGameStatePolicy()
        {
			// Reloaded from settings on every call, so the split-screen rewrite below never
			// compounds; the same m_policy object is modified and returned each time.
			m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().racePracticeQualify;
			if (m_player_cnt > 1)
			{
				//disable qualifying for split screen and use quick qualifying instead of regular qualifying
				switch (m_policy.pqrSetting)
				{
					case Settings.PQRSetting.PRACTICE_QUALIFY:
						m_policy.pqrSetting = Settings.PQRSetting.PRACTICE_QUICK_QUALIFY;
						break;
					case Settings.PQRSetting.QUALIFY:
						m_policy.pqrSetting = Settings.PQRSetting.QUICK_QUALIFY;
						break;
				}
				m_policy.shouldAllowStageQualifying = false;
			}
			else
			{
				m_policy.shouldAllowStageQualifying = true;
			}
			return m_policy;
        }

        private SelectedEventMemory m_event_mem = new SelectedEventMemory();

        public override ISelectedEventMemory GetSelectedEventMemory()
        {
            return m_event_mem;
        }

        private BasicSpeedRatingRetriever m_speed_rating_retriever = new BasicSpeedRatingRetriever();
        public override ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_speed_rating_retriever;
        }

        private TrackSettings m_track_settings = new TrackSettings();

        override public TrackSettings.Data GetTrackSettingsData()
        {
            return m_track_settings.Get();
        }

        override public IGameDataProvider GetGameDataProvider()
        {
            return m_game_data_provider;
        }

	    public override ISelectedDrivers GetSelectedDrivers()
	    {
	        return m_persona_list;
	    }

	    public override IQuickRace GetQuickRace()
        {
            return this;
        }

        public override IStageResultHandler GetStageResultHandler()
        {
           return m_stage_result_handler;
        }

	private IRollingSeasonTracker m_rst = new RollingSeasonTracker();

	public override IRollingSeasonTracker GetRollingSeasonTracker()
	{
	    return m_rst;
	}

	    
	public override void OnLeagueChanged()
	{
	    m_persona_list.OnLeagueChanged();
	}

        public override System.Collections.Generic.List<CarEntry> MakeCarList()
        {
            // race size is based on vehicle count
            int vcount = DORNEMEXOptionsHub.GetMaxRacingCars(BaseMonoSingleton<LeagueManager,ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);

            // Indexing this by player gives the current league's saved choice, which supplies each
            // car's appearance.
            var race_entry = GetSelectedDrivers();
            // m_player_cnt must fit the QUICKRACE_PLAYER_ID table and the two saved per-player
            // slots.
            var participants = new CarPassport[ m_player_cnt ];
            for( int i=0; i<m_player_cnt; ++i )
            {
                participants[i] = new CarPassport( ChampionshipPersonaList.GetPlayerPersonaId(i), ParticipantId.QUICKRACE_PLAYER_ID[i], race_entry[i].appearance_id );
            }
        
            // quickrace
            return CarListUtility.MakeSimpleCarList( vcount, participants, m_persona_list );
        }

        public override string GetAnalyticsName()
        {
	        return (m_player_cnt > 1) ? "splitscreen" : "quickrace";
        }
        
		private void set_player_cnt( int player_cnt )
		{
		    // Persona list and data provider are rebuilt together so the provider wraps the same
		    // list that GetSelectedDrivers returns; any earlier selection object is dropped.
		    m_player_cnt = player_cnt;
		    m_persona_list = new QuickRacePersonaList(player_cnt);
			m_game_data_provider = new BaseGameDataProviderWithCustomPersonaList(m_persona_list);
        }

        void IQuickRace.SetPlayerCount(int player_cnt)
        {
            set_player_cnt(player_cnt);
        }

        public object GetSaveData()
        {
			QuickRaceStateSaveable ss = new QuickRaceStateSaveable();
			ss.trackSettings = m_track_settings.GetSaveData();
			return ss;
        }

		public bool NotifyLoad(object data)
		{
			// Null or any other type is rejected; only the track settings are restored.
			if (data == null) return false;
			QuickRaceStateSaveable ss = null;
			if (data is QuickRaceStateSaveable)
			{
			    ss = (QuickRaceStateSaveable)data;
			}
			else
			{
				return false;
			}
			
			if (!m_track_settings.NotifyLoad(ss.trackSettings)) return false;
			
			return true;
        }
	}//public class QuickRaceState : BaseGameState
}//namespace DORNEMEX.GameState
