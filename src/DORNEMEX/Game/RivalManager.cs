using System.Collections.Generic;

namespace DORNEMEX.Game
{
	[System.Serializable]
	public class AngerPacket
	{
		public PersonaId personaId;
		public int angerScore;

		public AngerPacket( PersonaId persona_id, int anger_score )
		{
			personaId = persona_id;
			angerScore = anger_score;
		}
	}

	/// <summary>
	/// Keeps anger scores only for personas above MIN_ANGER. An entry is removed when its score
	/// reaches MIN_ANGER, so a missing key means anger 0.
	/// </summary>
	public class RivalManager : IGameStateSaveable
	{
		public const int MAD_THRESHOLD = 5;
		public const int MIN_ANGER = 0;
		public const int MAX_ANGER = 5;
		public const int ANGER_GAIN_RATE = 1;
		public const int ANGER_DECAY_RATE = -1;
		public const int ANGER_POST_SEASON_DECAY_RATE = -2;
		public const int ANGER_LEVEL_1 = 1;
		public const int ANGER_LEVEL_2 = 2;
		public const int ANGER_LEVEL_3 = 3;
		public const int ANGER_LEVEL_4 = 4;
		public const int ANGER_LEVEL_5 = 5;
		public const float DECAY_RATIO_1 = 0.3f;
		public const float DECAY_RATIO_2 = 0.2f;
		public const float DECAY_RATIO_3 = 0.1f;
		public const float DECAY_RATIO_4 = 0.05f;
		public const float DECAY_RATIO_5 = 0.00f;

		//stores the persona id and the 'anger' level
		private Dictionary<PersonaId, int> m_anger_scores;
		private int m_last_incident_count = -1;
		private List<PersonaId> m_last_incident_list;

		public RivalManager()
		{
			m_anger_scores = new Dictionary<PersonaId, int>();
			m_last_incident_count = -1;
			m_last_incident_list = new List<PersonaId>();
		}

		private bool is_mad( PersonaId p_id )
		{
			// With MAD_THRESHOLD equal to MAX_ANGER, only a persona at the maximum score of 5
			// counts as mad.
			return m_anger_scores.ContainsKey( p_id ) && !(m_anger_scores[ p_id ] < MAD_THRESHOLD);
		}

		private int calc_anger_delta( PersonaId persona_id, List<PersonaId> incidents, int current_anger )
		{
			// Being in an incident always adds one. Otherwise anger may drop by one, and lower
			// anger decays more often: at 1 the chance is 30%, at 4 it is 5%, and at 5 it never
			// decays.
			float chance = UnityEngine.Random.value;
			if ( incidents.Contains( persona_id ) ) return ANGER_GAIN_RATE;

			if ( (current_anger <= ANGER_LEVEL_1 && chance < DECAY_RATIO_1) ||
					(current_anger <= ANGER_LEVEL_2 && chance < DECAY_RATIO_2) ||
					(current_anger <= ANGER_LEVEL_3 && chance < DECAY_RATIO_3) ||
					(current_anger <= ANGER_LEVEL_4 && chance < DECAY_RATIO_4) ||
					(current_anger <= ANGER_LEVEL_5 && chance < DECAY_RATIO_5) )
			{
				return ANGER_DECAY_RATE;
			}

			return 0;
		}

		public void ReportIncidents( GameState.ISeasonProgress season_progress, List<PersonaId> incidents )
		{
			//remember how many incidents occurred
			m_last_incident_count = incidents.Count;
			//also remember which persona ids were involved
			m_last_incident_list.Clear();
			// The list is copied so that later changes by the caller do not affect
			// HadAnIncidentWith.
			for ( int i = 0 ; i < incidents.Count ; ++i ) { m_last_incident_list.Add( incidents[i] ); }

			// Only personas in this season are updated. Anger held by anyone else stays unchanged.
			GameState.ISPParticipantSeasonInfo[] season_participants = season_progress.GetAllParticipantSeasonInfo();
			for ( int i = 0 ; i < season_participants.Length ; ++i )
			{
				PersonaId p_id = season_participants[ i ].personaId;
				bool p_was_in_league = m_anger_scores.ContainsKey( p_id );
				int prev_anger_lvl = p_was_in_league ? (m_anger_scores[ p_id ]) : MIN_ANGER;
				int anger_delta = calc_anger_delta( p_id, incidents, prev_anger_lvl );

				int new_anger_score = prev_anger_lvl + anger_delta;
				// Clamped to the range 0..5, for example 5 + 1 stays 5.
				new_anger_score = DORNEMEXMath.iMin( new_anger_score, MAX_ANGER );
				new_anger_score = DORNEMEXMath.iMax( new_anger_score, MIN_ANGER );

				if ( p_was_in_league )
				{ //if the persona id IS already in the list of angry rivals
					if ( new_anger_score > MIN_ANGER )
					{
						//and they're still angry update the entry with the new anger score
						m_anger_scores[ p_id ] = new_anger_score;
					}
					else
					{
						//but if they aren't angry then remove their entry in the anger list
						m_anger_scores.Remove( p_id );
					}
				}
				//if the racer wasn't already angry at the player and the player angered them at some point
				else if ( new_anger_score > MIN_ANGER )
				{
					m_anger_scores.Add( p_id, new_anger_score );
				}
			}
		}

		//check to see if a specific person is mad at the player
		public bool IsPersonaMad( PersonaId p_id )
		{
			return is_mad( p_id );
		}

		//returns all of the angry rivals
        public List<AngerPacket> GetRivals(GameState.ISeasonProgress season_progress)
		{
			List<AngerPacket> mad_racers = new List<AngerPacket>();
			GameState.ISPParticipantSeasonInfo[] season_participants = season_progress.GetAllParticipantSeasonInfo();

			for ( int i = 0 ; i < season_participants.Length ; ++i )
			{
				PersonaId p_id = season_participants[ i ].personaId;
				if ( m_anger_scores.ContainsKey( p_id ) )
				{
					mad_racers.Add( new AngerPacket( p_id, (m_anger_scores[ p_id ]) ) );
				}
			}

			return mad_racers;
		}

		//get the number of incidents that occurred in the last event
		public int GetRecentIncidentCount()
		{
			return m_last_incident_count;
		}

		//check to see if we had an incident with a specific opponent in the race
		public bool HadAnIncidentWith( PersonaId racer )
		{
			if ( (m_last_incident_list == null) || (m_last_incident_list.Count <= 0) ) { return false; }

			return m_last_incident_list.Contains( racer );
		}

		//returns the persona id of some other racer we had an incident with during the last race
		//useful for hinting about incidents that occurred on the track
		public PersonaId GetRandomRecentIncidentWith()
		{
			// Throws when the last race had no incidents, so check GetRecentIncidentCount first.
			int src_idx = UnityEngine.Random.Range( 0, m_last_incident_list.Count );
			return m_last_incident_list[ src_idx ];
		}

		//return all of the rivals at a specific anger level and above
		public List<AngerPacket> GetRivalsByAngerLevel( int anger_level, GameState.ISeasonProgress season_progress )
		{
			List<AngerPacket> mad_racers = new List<AngerPacket>();
			GameState.ISPParticipantSeasonInfo[] season_participants = season_progress.GetAllParticipantSeasonInfo();
			for ( int i = 0 ; i < season_participants.Length ; ++i )
			{
				PersonaId p_id = season_participants[ i ].personaId;
				if ( m_anger_scores.ContainsKey( p_id ) && (m_anger_scores[ p_id ] >= anger_level) )
				{
					mad_racers.Add( new AngerPacket( p_id, (m_anger_scores[ p_id ]) ) );
				}
			}

			return mad_racers;
		}

		public List<AngerPacket> GetRivalsByAngerLevelInAnyLeague( int anger_level )
		{
			List<AngerPacket> mad_racers = new List<AngerPacket>();

			foreach ( KeyValuePair<PersonaId, int> kvp in m_anger_scores )
			{
				if ( kvp.Value >= anger_level )
				{
					mad_racers.Add( new AngerPacket( kvp.Key, kvp.Value ) );
				}
			}

			return mad_racers;
		}

		public List<AngerPacket> GetRivalsAtAngerLevel( int anger_level, GameState.ISeasonProgress season_progress )
		{
			List<AngerPacket> racers = new List<AngerPacket>();
			GameState.ISPParticipantSeasonInfo[] season_participants = season_progress.GetAllParticipantSeasonInfo();
			for ( int i = 0 ; i < season_participants.Length ; ++i )
			{
				PersonaId p_id = season_participants[ i ].personaId;
				// Level 0 returns participants with no entry, because zero scores are never
				// stored.
				if ( anger_level == 0 )
				{
					if ( !m_anger_scores.ContainsKey( p_id ) )
					{
						racers.Add( new AngerPacket( p_id, 0 ) );
					}
				}
				else if ( m_anger_scores.ContainsKey( p_id ) && (m_anger_scores[ p_id ] == anger_level) )
				{
					racers.Add( new AngerPacket( p_id, (m_anger_scores[ p_id ]) ) );
				}
			}

			return racers;
		}

		public void NotifyStartNewSeason()
		{
			// The keys are copied first because the dictionary cannot be changed while it is
			// enumerated.
			List<PersonaId> mad_racers = new List<PersonaId>();
			foreach ( PersonaId p in m_anger_scores.Keys )
			{
				mad_racers.Add( p );
			}
			for ( int i = 0 ; i < mad_racers.Count ; ++i )
			{
				PersonaId p_id = mad_racers[ i ];
				// Each season takes off two points, for example 3 becomes 1 and 2 is removed.
				m_anger_scores[ p_id ] += ANGER_POST_SEASON_DECAY_RATE;
				if ( !(m_anger_scores[ p_id ] > MIN_ANGER) )
				{
					m_anger_scores.Remove( p_id );
				}
			}
		}

		#region IGameStateSaveable
		[System.Serializable]
		private class RivalManagerSaveable
		{
			public AngerPacket[] anger_scores;
		}

		object IGameStateSaveable.GetSaveData()
		{
			RivalManagerSaveable rm ;
			{
				rm = new RivalManagerSaveable();
				List<AngerPacket> l = new List<AngerPacket>();
				foreach ( KeyValuePair<PersonaId, int> kvp in m_anger_scores )
				{
					l.Add( new AngerPacket( kvp.Key, kvp.Value ) );
				}
				rm.anger_scores = l.ToArray();
			}

			return rm;
		}

		bool IGameStateSaveable.NotifyLoad( object data )
		{
			RivalManagerSaveable rm_saveable;
			if ( GameStateSaveableUtils.PrepareDataForLoad( data, out rm_saveable ) == false ) { return false; }

			//clear out the last incident data
			m_last_incident_count = -1;
			// Incident data is not saved, so it is reset and GetRecentIncidentCount returns -1
			// until the next report.
			m_last_incident_list = new List<PersonaId>();

			m_anger_scores.Clear();
			for ( int i = 0 ; i < rm_saveable.anger_scores.Length ; ++i )
			{
				// The current scores are cleared first, so only a key saved twice in the data
				// throws.
				m_anger_scores.Add( rm_saveable.anger_scores[ i ].personaId, rm_saveable.anger_scores[ i ].angerScore );
			}

			return true;
		}
		#endregion
	}
}
