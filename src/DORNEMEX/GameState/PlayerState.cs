/*
 * Holds one profile's persistent progress and preferences and moves them to and from the
 * memory-card system it registers with on construction. Per-track results live in a dictionary
 * keyed by league, track and player index; settings and garage setups live in their own objects;
 * everything else sits directly in one serializable block. GetSaveData copies the dictionary and
 * the child objects' save data into that block before returning it, and NotifyLoad does the
 * reverse, adopting the loaded block only after the settings and garage accept their parts.
 * Preferred drivers, cameras and paint kits sit in fixed arrays indexed by player and by league
 * value.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX.GameState
{
	[System.Serializable]
	internal class TrackRecordKey
	{
		public TrackId    track_id;
		public LeagueType league;
		public int        player_idx;
		
		public TrackRecordKey( LeagueType league, TrackId track_id, int player_idx )
		{
			this.league  = league;
			this.track_id = track_id;
			this.player_idx = player_idx;
		}

		override public int GetHashCode()
		{
			// Combines the three fields with multiplier 23; for example player 1, league value 2
			// and track hash h give ((1*23)+2)*23+h = 575+h. Equals compares the same three
			// fields, so equal keys always hash alike.
			int hash_code = player_idx;
			hash_code *= 23;
			hash_code += (int)league;
			hash_code *= 23;
			hash_code += track_id.GetHashCode();
			return hash_code;
		}

		override public bool Equals(object obj)
		{
		  // Null or any object that is not a TrackRecordKey compares unequal.
		  TrackRecordKey trk = obj as TrackRecordKey;
		  if(trk == null) 
			return false;
		
		  return ( track_id == trk.track_id && league == trk.league && player_idx == trk.player_idx );
		}
	}//private class TrackRecordKey

	[System.Serializable]
	public class TrackRecord
	{
		public int races;
		public int wins;
		public int top_tens;
		
		public int   rating;
		public int   win_badge_count;
		public float fastest_lap;
	
		public TrackRecord() { }
		
		/// <summary>
		/// MemberwiseClone is enough here because every field is a value type, so the copy shares
		/// nothing with the original.
		/// </summary>
		public TrackRecord Clone()
		{
			return (TrackRecord)MemberwiseClone();
		}
	}
	
	[System.Serializable]
	internal class TrackRecordKeyValuePair
	{
		public TrackRecordKey key;
		public TrackRecord    value;
		
		public TrackRecordKeyValuePair( TrackRecordKey key, TrackRecord value )
		{
			this.key   = key;
			this.value = value;
		}
	}

	[System.Serializable]
	public class PreferredDriverInfo : ISelectedDriverInfo
	{
		public PersonaId      m_base_persona_id;
		public CarAppearanceId m_appearance_id;

		public PreferredDriverInfo( PersonaId p, CarAppearanceId a )
		{
			m_base_persona_id = p;
			m_appearance_id  = a;
		}

		public PersonaId base_persona_id => m_base_persona_id;
		public CarAppearanceId appearance_id => m_appearance_id;
	}
	
	[System.Serializable]
	public class PreferredDriverInfoForPlayer
	{
		public PreferredDriverInfo[] by_league;
		
		public PreferredDriverInfoForPlayer()
		{
			// Three slots indexed by the numeric LeagueType value, so a league value of 3 or more
			// would index past the end. Slots start null, which SaveDataPlayerDrivers treats as no
			// choice made yet.
			by_league = new PreferredDriverInfo[3];
		}
	}

//----------------------------------------------------------------------------

	public class PlayerState : DORNEMEX.Utility.MemCard.IMemCardSavable, IPreferredDriverSaveData
	{
		private const int MEMCARD_VERSION = 26;
		
		[System.Serializable]
		private class PerPlayerData
		{
			public PreferredDriverInfoForPlayer preferred_di;
			public PhysType.CameraTypeEnum      camera_type;
			
			public PerPlayerData()
			{
				preferred_di = new PreferredDriverInfoForPlayer();
				camera_type  = PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE;
			}
		}

		[System.Serializable]
		private class PlayerStateMemcardBlock
		{
			public List<TrackRecordKeyValuePair> track_records;
			public List<int> viewed_tweets;
			public List<int> unlocked_challenges;
			public int speed_points;
			public int license;
			public int trophy_count;
			public int sprint_cup_count;
			public PersonaId favorite_persona;
			public bool has_shown_intro;
			public MyDriverState my_driver_state;
			public PerPlayerData[] per_player_data;
			public PaintKitCarTextureBuilder.PaintKitDefinition[] paint_kit_definition;
			
			public object           settings_data;
			public object           garage_warehouse;

			public PlayerStateMemcardBlock()
			{
				track_records   = new List<TrackRecordKeyValuePair>();
				viewed_tweets   = new List<int>();
				unlocked_challenges = new List<int>();
				my_driver_state = MyDriverState.CreateDefault();
				
				// Two entries, so 0 and 1 are the only valid player indices for the per-player
				// getters and setters below.
				per_player_data = new PerPlayerData[2];
				for( int i=0; i<per_player_data.Length; i++ )
				{
					per_player_data[i] = new PerPlayerData();
				}
				
				// One paint kit per league, each starting with the FORD model and the league given
				// by its slot index, so slot i describes league i.
				paint_kit_definition = new PaintKitCarTextureBuilder.PaintKitDefinition[3];
				for( var i=0; i<paint_kit_definition.Length; i++ )
					paint_kit_definition[i] = new PaintKitCarTextureBuilder.PaintKitDefinition( DORNEMEX.CarManager.CarModel.FORD, (LeagueType)i );
			}
		}
		
		GarageSetupWarehouse m_garage_warehouse;
		
		/// <summary>
		/// Live copy of the track records; GetSaveData flattens it into the block's track_records
		/// list and NotifyLoad rebuilds it from that list.
		/// </summary>
		Dictionary<TrackRecordKey, TrackRecord> m_track_records;
		
		Settings                m_settings;
		SettingsAddenda         m_settings_addenda;
		PlayerStateMemcardBlock m_save;

		public PlayerState()
		{
			// init builds everything that ResetSaveData replaces; the settings addenda are created
			// only here, so a reset leaves them untouched.
			init();
			m_settings_addenda = new SettingsAddenda();

			// Registration comes after init, so every saved field already exists when this object
			// is handed to the memory-card system.
			DORNEMEX.Utility.MemCard.MemCardSystem.RegisterSavable( "PlayerState", MEMCARD_VERSION, 0, this );
		}
		
		private void init()
		{
			m_track_records = new Dictionary<TrackRecordKey, TrackRecord>();
			m_settings      = new Settings();
			m_garage_warehouse = new GarageSetupWarehouse( "Custom" );
			m_save          = new PlayerStateMemcardBlock();
		}

		/// <summary>
		/// Adds an empty record for a missing key, so simply reading a record creates one that
		/// later gets saved.
		/// </summary>
		private void ensure_track_records_for_track_exists( LeagueType league, TrackId track_id, int player_idx )
		{
			TrackRecordKey trk = new TrackRecordKey( league, track_id, player_idx );
			if( !m_track_records.ContainsKey( trk ) )
			{
				m_track_records.Add( trk, new TrackRecord() );
			}
		}
		
		/// <summary>
		/// Reads straight from the save block; player_idx must be 0 or 1 and the league value 0 to
		/// 2, and a null result means no preference is stored.
		/// </summary>
		PreferredDriverInfo IPreferredDriverSaveData.Get( LeagueType lt, int player_idx )
		{
			var pdi = m_save.per_player_data[ player_idx ].preferred_di;
			return pdi.by_league[ (int)lt ];
		}

		void IPreferredDriverSaveData.Set( LeagueType lt, int player_idx, PreferredDriverInfo di )
		{
			var pdi = m_save.per_player_data[ player_idx ].preferred_di;
			pdi.by_league[ (int)lt ] = di;
		}
		
		public PhysType.CameraTypeEnum GetCameraForPlayer( int player_idx )
		{
			return m_save.per_player_data[player_idx].camera_type;
		}
		
		public void SetCameraForPlayer( int player_idx, PhysType.CameraTypeEnum ct )
		{
			m_save.per_player_data[player_idx].camera_type = ct;
		}

		public void SetPaintKitDefinition( PaintKitCarTextureBuilder.PaintKitDefinition paint_kit )
		{
			// The kit's own league field picks the slot, so setting a kit replaces whatever kit
			// was stored for that league.
			var league_idx = (int)paint_kit.league;
			m_save.paint_kit_definition[ league_idx ] = paint_kit;
		}
		
		public PaintKitCarTextureBuilder.PaintKitDefinition GetPaintKitDefinition( LeagueType t )
		{
			var league_idx = (int)t;
			return m_save.paint_kit_definition[ league_idx ];
		}

		public CarManager.CarModel GetCarModelForLeague( LeagueType t )
		{
			return this.GetPaintKitDefinition( t ).model;
		}
		
		/// <summary>
		/// Sums over every league and track for one player; records created by GetTrackRecord but
		/// never raced add zero.
		/// </summary>
		public int GetPlayerTotalRacesAcrossLeagues( int player_idx )
		{
			int races = 0;
			
			foreach( KeyValuePair< TrackRecordKey, TrackRecord > entry in m_track_records ) {
				if ( player_idx != entry.Key.player_idx ) {
					continue;
				}
				races += entry.Value.races;
			}
			
			return races;
		}
		
		public int GetPlayerTotalWinsAcrossLeagues( int player_idx )
		{
			int wins = 0;
			
			foreach( KeyValuePair< TrackRecordKey, TrackRecord > entry in m_track_records ) {
				if ( player_idx != entry.Key.player_idx ) {
					continue;
				}
				wins += entry.Value.wins;
			}
			
			return wins;
		}

		public int GetPlayerTotalTopTensAcrossLeagues( int player_idx )
		{
			int topTens = 0;
			
			foreach( KeyValuePair< TrackRecordKey, TrackRecord > entry in m_track_records ) {
				if ( player_idx != entry.Key.player_idx ) {
					continue;
				}
				topTens += entry.Value.top_tens;
			}
			
			return topTens;
		}
		
		/// <summary>
		/// Tracks with rating 0 or less are left out: ratings 80, 0 and 71 give count 2, total 151
		/// and integer result 75. With no rated tracks the result is 0.
		/// </summary>
		public int GetAverageRatingAtAllTracksAcrossLeagues( int player_idx )
		{
			int count = 0;
			int total = 0;
			foreach( KeyValuePair< TrackRecordKey, TrackRecord > entry in m_track_records ) {
				if ( player_idx != entry.Key.player_idx ) {
					continue;
				}
				if ( entry.Value.rating > 0 ) {
					++count;
					total += entry.Value.rating;
				}
			}
			
			return count > 0 ? total / count : 0;
		}
		
		/// <summary>
		/// Returns the stored instance, so changes the caller makes to it persist and are saved; an
		/// unknown key first gets an empty record.
		/// </summary>
		public TrackRecord GetTrackRecord( LeagueType league, TrackId track_id, int player_idx = 0 )
		{
			ensure_track_records_for_track_exists( league, track_id, player_idx );
			
			TrackRecordKey trk = new TrackRecordKey( league, track_id, player_idx );
			return m_track_records[ trk ];
		}

		public int GetPlayerSpeedPoints()
		{
			return m_save.speed_points;
		}

		public void SetPlayerSpeedPoints( int speed_points )
		{
			m_save.speed_points = speed_points;
		}

		public Settings.Data GetSettingsData()
		{
			return m_settings.Get();
		}
		
		public SettingsAddenda GetSettingsAddenda()
		{
			return m_settings_addenda;
		}

		public MyDriverState GetMyDriverState()
		{
			return m_save.my_driver_state;
		}

		public List<int> GetUnlockedChallenges()
		{
			// Any challenge with no speed-point cost is marked unlocked when read, so this getter
			// can grow the saved list; the Contains check keeps those entries from being added
			// twice.
			ChallengeUnlockList challengeUnlockList = GSProxy.gameState.GetGameDataProvider().challengeUnlockList;
			for (int i = 0; i < challengeUnlockList.Count; ++i)
			{
				if (!m_save.unlocked_challenges.Contains(i) && challengeUnlockList[i].speedPoints <= 0)
				{
					AddUnlockedChallenge(i);
				}
			}

			return m_save.unlocked_challenges;
		}

		/// <summary>
		/// Appends without checking for an existing entry.
		/// </summary>
		public void AddUnlockedChallenge(int challenge)
		{
			m_save.unlocked_challenges.Add(challenge);
		}

		public List<int> GetViewedTweets()
		{
			return m_save.viewed_tweets;
		}

		public void AddViewedTweet(int tweet)
		{
			m_save.viewed_tweets.Add(tweet);
		}
		
		public void ClearViewedTweets()
		{
			m_save.viewed_tweets.Clear();
		}

		public int GetPlayerLicense()
		{
			return m_save.license;
		}

		public void SetPlayerLicense( int license )
		{
			m_save.license = license;
		}

		public bool GetHasShownIntro()
		{
			return m_save.has_shown_intro;
		}

		public void SetHasShownIntro( bool shown )
		{
			m_save.has_shown_intro = shown;
		}

		public PersonaId GetFavoritePersonaId()
		{
			return m_save.favorite_persona;
		}

		public void SetFavoritePersonaId( PersonaId persona_id )
		{
			m_save.favorite_persona = persona_id;
		}

		public void SetTrophyCount( int trophy_cnt )
		{
			m_save.trophy_count = trophy_cnt;
		}

		public int GetTrophyCount()
		{
			return m_save.trophy_count;
		}

		public void SetSprintCupCount( int trophy_cnt )
		{
			m_save.sprint_cup_count = trophy_cnt;
		}

		public int GetSprintCupCount()
		{
			return m_save.sprint_cup_count;
		}

		public GarageSetupWarehouse GetGarageSetupWarehouse()
		{
			return m_garage_warehouse;
		}
		
		public bool IsAgeVerified()
		{
			// Checks in order: the E3 build policy, whether a platform user has begun, then the
			// platform's own age gate, falling back to the saved settings flag when the platform
			// has none.
			if( Policy.IsE3Build() )
				return true;
			
			if( PlatformProxy.hasUserBegun )
			{
				IPlatformAgeGate age_gate = PlatformProxy.platformUserFeatures.GetAgeGate();
				if( age_gate.PlatformHasAgeGate() )
					return age_gate.PlayerAgeIsVerified();
				else
					return m_settings.Get().playerAgeIsVerified;
			}
			else
			{
				return false;
			}
		}

		// save data functions
		public void ResetSaveData()
		{
			// Replaces the dictionary, settings, garage and save block with fresh ones, then seeds
			// the favourite persona with the default persona.
			init();
			m_save.favorite_persona = GSProxy.GetDefaultPersona().id;
		}

		public object GetSaveData()
		{
			// Rebuilt from scratch on each call so the saved list matches the dictionary exactly;
			// the pairs share the dictionary's key and record objects.
			m_save.track_records.Clear();
			foreach( KeyValuePair<TrackRecordKey, TrackRecord> entry in m_track_records )
			{
				m_save.track_records.Add( new TrackRecordKeyValuePair( entry.Key, entry.Value ) );
			}
			
			// The child objects supply their own save data, stored in the block's untyped fields.
			m_save.garage_warehouse = m_garage_warehouse.GetSaveData();
			m_save.settings_data    = m_settings.GetSaveData();
			
			return m_save;
		}

		public bool NotifyLoad( object o )
		{
			// Anything other than a PlayerStateMemcardBlock is rejected before any state changes.
			PlayerStateMemcardBlock data = o as PlayerStateMemcardBlock;
			if( data == null ) return false;
			
			// Cleared before the entries are checked, so a false return after this point leaves
			// the dictionary holding only the pairs read so far, while m_save still holds the
			// previous block.
			m_track_records.Clear();
			for( int i=0; i<data.track_records.Count; i++ )
			{
				TrackRecordKeyValuePair ipair = data.track_records[i];
				if( ipair.key.track_id == null ) return false;
				
				// Indexer assignment means a repeated key keeps the last value instead of
				// throwing.
				m_track_records[ ipair.key ] = ipair.value;
			}
			
			if( !m_garage_warehouse.NotifyLoad( data.garage_warehouse ) )
				return false;
			
			if( !m_settings.NotifyLoad( data.settings_data ) )
				return false;
			
			// Adopted only after both child loads succeed; getters that read m_save see the loaded
			// values from here on.
			m_save = data;

			return true;
		}
	}
}
