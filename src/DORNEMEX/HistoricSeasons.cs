/*
 * Records the finishing order of past seasons and converts it to and from a save object. Each
 * ParticipantHistoricSeasonData holds one persona, its finish position and a player flag. A
 * HistoricSeasonData holds one season's list of those entries, and HistoricSeasons keeps all past
 * seasons in a list that may contain null entries. GetSaveData flattens each season into three
 * parallel lists. NotifyLoad rebuilds the seasons from those lists and keeps null seasons at the
 * same index. CalcChampionshipWins reads the stored order and treats each season's first
 * participant as its champion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX
{
	public class ParticipantHistoricSeasonData
	{
		public ParticipantHistoricSeasonData(PersonaId id, int position, bool is_player)
		{
			m_persona_id = id;
			m_finish_position = position;
			m_is_player = is_player;
		}

		public PersonaId personaId
		{
			get { return m_persona_id; }
		}
		
		public int finishPosition
		{
			get { return m_finish_position; }
		}
		
		public bool isPlayer
		{
			get { return m_is_player; }
		}

		private PersonaId m_persona_id;
		private int m_finish_position;
		private bool m_is_player;

	    private ParticipantSeasonStats m_stats;
	}

	public class HistoricSeasonData
	{
		public HistoricSeasonData(ParticipantHistoricSeasonData [] participants)
		{
			// The array is copied into a new list, so later changes to the caller's array do not
			// reach this season. A null array makes the List constructor throw.
			m_participants =  new List<ParticipantHistoricSeasonData>(participants);
		}

		public List<ParticipantHistoricSeasonData> participantHistoricSeasonData
		{
			// This is the live list, not a copy, so callers that change it change the stored
			// season.
			get { return m_participants; }
		}

		private List<ParticipantHistoricSeasonData> m_participants;
	}

	public class HistoricSeasons : IHistoricSeasons, IGameStateSaveable
	{
		public void AddPastSeason(HistoricSeasonData season)
		{
			m_past_seasons.Add(season);
		}
		
		public int Count
		{
			get { return m_past_seasons.Count; }
		}

		public HistoricSeasonData GetPastSeason(int idx)
		{
			// The result may be null, because null seasons are stored and loaded as placeholders.
			// An index outside 0..Count-1 throws.
			return m_past_seasons[idx];
		}

		/// <summary>
		/// Counts the seasons whose entry at index 0 matches the persona, so the participant list
		/// must be ordered by finish. For example, with three seasons whose leaders are A, B and A,
		/// the count for A is 2. Null seasons are skipped. Each non-null season must have at least
		/// one participant, or the index-0 read throws.
		/// </summary>
		public int CalcChampionshipWins(PersonaId persona_id)
		{
			int result = 0;
			for (int idx = 0; idx < m_past_seasons.Count; ++idx)
			{
				if (m_past_seasons[idx] == null) { continue; } // the historic seasons list may hold empty entries.
				if ((BaseIdType<string, PersonaId>)m_past_seasons[idx].participantHistoricSeasonData[0].personaId == (BaseIdType<string, PersonaId>)persona_id)
				{
					++result;
				}
			}
			return result;
		}

		/// <summary>
		/// In this save shape, each season becomes one HistoricParticipants. Index j in
		/// personaList, finishPositionList and isPlayerList together describes participant j.
		/// </summary>
		[Serializable]
		private class HistoricSeasonSaveable
		{
			[Serializable]
			public class HistoricParticipants
			{
				public List<PersonaId> personaList = new List<PersonaId>();
				public List<int> finishPositionList = new List<int>();
				public List<bool> isPlayerList = new List<bool>();
			}

			public List<HistoricParticipants> participantHistoricData = new List<HistoricParticipants>();
		}

		public object GetSaveData()
		{
			HistoricSeasonSaveable hss = new HistoricSeasonSaveable();

			for(int i = 0; i < m_past_seasons.Count; i++)
			{
				// A null season is saved as a null entry rather than skipped, so season indices
				// line up after loading.
				HistoricSeasonSaveable.HistoricParticipants h_p = ((m_past_seasons[i] != null) ? new HistoricSeasonSaveable.HistoricParticipants() : null);

				if(m_past_seasons[i] != null)
				{
					for(int j = 0; j < m_past_seasons[i].participantHistoricSeasonData.Count; j++)
					{
						h_p.personaList.Add(m_past_seasons[i].participantHistoricSeasonData[j].personaId);
						h_p.finishPositionList.Add(m_past_seasons[i].participantHistoricSeasonData[j].finishPosition);
						h_p.isPlayerList.Add(m_past_seasons[i].participantHistoricSeasonData[j].isPlayer);
					}
				}
				hss.participantHistoricData.Add(h_p);
			}

			return hss;
		}
		
		/// <summary>
		/// Returns false only for a non-null object of another type. Null data returns true and
		/// leaves the current seasons unchanged.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			HistoricSeasonSaveable hss = null;
			if (data == null)
			{
				hss = null;
			}
			else if (data is HistoricSeasonSaveable)
			{
				hss = (HistoricSeasonSaveable)data;
			}
			else
			{
				return false;
			}

			if (hss != null)
			{
				List<HistoricSeasonData> participant_historic_data = new List<HistoricSeasonData>();

				for(int i = 0; i < hss.participantHistoricData.Count; i++)
				{
					HistoricSeasonData h_s_d = null;

					if(hss.participantHistoricData[i] != null)
					{
						List<ParticipantHistoricSeasonData> p_h_d = new List<ParticipantHistoricSeasonData>();

						// The loop length comes from personaList, so finishPositionList and
						// isPlayerList must be at least as long.
						for(int j = 0; j < hss.participantHistoricData[i].personaList.Count; j++)
						{
							p_h_d.Add(new ParticipantHistoricSeasonData(hss.participantHistoricData[i].personaList[j],
							                                            hss.participantHistoricData[i].finishPositionList[j],
							                                            hss.participantHistoricData[i].isPlayerList[j]));
						}

						h_s_d = new HistoricSeasonData(p_h_d.ToArray());
					}

					participant_historic_data.Add(h_s_d);
				}

				// The whole list is swapped in at the end, so loaded seasons fully replace any
				// seasons added earlier.
				m_past_seasons = participant_historic_data;
			}
			return true;
		}

		private List<HistoricSeasonData> m_past_seasons = new List<HistoricSeasonData>();
	}
}
