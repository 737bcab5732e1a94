/*
 * Holds a runtime hot seat offer built from a template IHotSeat. The constructor reads the id,
 * asset id, required finish position, payout and ranking from the template once. The team and the
 * persona to replace are passed separately and kept as the given references. Only getters exist,
 * so the values are fixed after construction.
 */
using DORNEMEX;
using NHostData;
using UnityEngine;

namespace DORNEMEX.HotSeatData
{
	public class HotSeat : IHotSeat
	{
		public HotSeat(IHotSeat hot_seat_info, ITeamInfo team_info, IPersona persona_to_replace )
		{
			m_id = hot_seat_info.id;
			m_asset_id = hot_seat_info.assetId;
			m_finish_pos_required = hot_seat_info.finishPosRequired;
			m_payout = hot_seat_info.payout;
			m_ranking = hot_seat_info.ranking;
			// These two come from the constructor arguments because the template asset itself
			// returns null for both.
			m_persona_to_replace = persona_to_replace;
			m_team = team_info;
		}

		#region implied-properties
		public int finishPosRequired
		{
			get { return m_finish_pos_required; }
		}

		public int payout
		{
			get	{ return m_payout; }
		}

		public int ranking
		{
			get { return m_ranking; }
		}

		public IPersona personaToReplace
		{
			get { return m_persona_to_replace; }
		}

		public ITeamInfo team
		{
			get { return m_team; }
		}

		public HotSeatId assetId
		{
			get { return m_asset_id; }
		}

		public HotSeatId id
		{
			get { return m_id; }
		}
		#endregion

		private HotSeatId m_id;
		private HotSeatId m_asset_id;
		private int m_finish_pos_required;
		private int m_payout;
		private int m_ranking;
		private IPersona m_persona_to_replace;
		private ITeamInfo m_team;
	}
}
