/*
 * Decides whether a racing event is a hot-seat event and builds hot-seat entries for a team. It
 * keeps a separate event schedule and hot-seat catalog for each of the CUP, TRUCK and XFINITY
 * leagues, set once from HotSeatParams. Every public call first maps the league to its schedule or
 * catalog through the two switch helpers, then scans that collection. MakeHotSeat picks a catalog
 * entry by id. MakeRandomHotSeat picks a random entry of a given rank and a random team member.
 * Both wrap the choice, the team and the replaced persona in a new HotSeatData.HotSeat.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Game
{
	public class HotSeatScheduler
	{
		IEventList    m_truck_hot_seat_schedule;
		IHotSeatList  m_truck_hot_seat_list;
		IEventList    m_xfinity_hot_seat_schedule;
		IHotSeatList  m_xfinity_hot_seat_list;
		IEventList    m_cup_hot_seat_schedule;
		IHotSeatList  m_cup_hot_seat_list;

		public HotSeatScheduler(HotSeatParams hot_seat_params)
		{
			this.m_truck_hot_seat_list      = hot_seat_params.truckHotSeatList;
			this.m_truck_hot_seat_schedule  = hot_seat_params.truckHotSeatSchedule;
			this.m_xfinity_hot_seat_list    = hot_seat_params.xfinityHotSeatList;
			this.m_xfinity_hot_seat_schedule= hot_seat_params.xfinityHotSeatSchedule;
			this.m_cup_hot_seat_list        = hot_seat_params.cupHotSeatList;
			this.m_cup_hot_seat_schedule    = hot_seat_params.cupHotSeatSchedule;
		}

		/// <summary>
		/// Compares ids one by one and returns on the first match, so duplicate entries change
		/// nothing and an empty schedule gives false.
		/// </summary>
		bool is_event_hot_seat(IEventList hot_seat_schedule, EventId event_id)
		{
			for (int i = 0; i < hot_seat_schedule.Count; i++)
			{
				if (hot_seat_schedule[i].id == event_id)
				{
					return true;
				}
			}
			return false;
		}

		List<IHotSeat> find_hot_seats_by_rank(int rank, IHotSeatList hot_seat_list)
		{
			var matches = new List<IHotSeat>();

			for (int i = 0; i < hot_seat_list.Count; i++)
			{
				if (hot_seat_list[i].ranking == rank)
					matches.Add(hot_seat_list[i]);
			}
			return matches;
		}

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so three rank matches give an
		/// index of 0, 1 or 2. The catalog must hold at least one entry of that rank: with none the
		/// index is 0 and indexing the empty list throws.
		/// </summary>
		IHotSeat get_random_hot_seat_by_rank(int rank, IHotSeatList hot_seat_list)
		{
			List<IHotSeat> matches       = find_hot_seats_by_rank(rank, hot_seat_list);
			int random_index            = Random.Range(0, matches.Count);

			return matches[random_index];
		}


		IHotSeat make_hot_seat(int rank, IHotSeatList hot_seat_list, ITeamInfo team, IPersona driver_to_replace)
		{
			IHotSeat hot_seat_info = this.get_random_hot_seat_by_rank(rank, hot_seat_list);
			return new DORNEMEX.HotSeatData.HotSeat(hot_seat_info, team, driver_to_replace);
		}

		/// <summary>
		/// Only the three named leagues have data and any other value returns null. The public
		/// methods use the result directly, so they expect one of these three leagues.
		/// </summary>
		IEventList get_hot_seat_schedule_by_league(LeagueType league)
		{
			switch (league)
			{
			case LeagueType.CUP       : return this.m_cup_hot_seat_schedule;
			case LeagueType.TRUCK     : return this.m_truck_hot_seat_schedule;
			case LeagueType.XFINITY   : return this.m_xfinity_hot_seat_schedule;
			default                   : return null;
			}
		}

		IHotSeatList get_hot_seat_list_by_league(LeagueType league)
		{
			switch (league)
			{
			case LeagueType.CUP       : return this.m_cup_hot_seat_list;
			case LeagueType.TRUCK     : return this.m_truck_hot_seat_list;
			case LeagueType.XFINITY   : return this.m_xfinity_hot_seat_list;
			default                   : return null;
			}
		}

		public bool IsEventHotSeat(EventId event_id, LeagueType league)
		{
			return this.is_event_hot_seat(this.get_hot_seat_schedule_by_league(league), event_id);
		}
		public IHotSeat MakeHotSeat(HotSeatId hot_seat_id, ITeamInfo team_info, IPersona persona_to_replace, LeagueType league)
		{
			var list = this.get_hot_seat_list_by_league(league);
			var hot_seat_info = list.GetById(hot_seat_id);
			return new DORNEMEX.HotSeatData.HotSeat(hot_seat_info, team_info, persona_to_replace);
		}

		public IHotSeat MakeRandomHotSeat(int rank, ITeamInfo team)
		{
			var persona = team.members[Random.Range(0, team.members.Count - 1)];
			LeagueType league = team.league;

			IHotSeatList hot_seat_list = get_hot_seat_list_by_league(league);
			return this.make_hot_seat(rank, hot_seat_list, team, persona);
		}
	}
}
