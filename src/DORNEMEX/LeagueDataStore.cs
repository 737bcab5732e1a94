/*
 * Holds one league's static data as a scene component. The inspector assigns resource list assets,
 * Awake wraps each one in its runtime list type, and the explicit ILeagueDataProvider properties
 * hand those wrappers out. The schedules, the career season definition and the multiplayer event
 * sets are passed through exactly as assigned, with no wrapper. LeagueManager finds this component
 * on a root object of each league's data-store scene and makes it persistent, then reads it
 * through the provider interface. Before Awake runs, the properties for wrapped lists return null.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX
{
public class LeagueDataStore : MonoBehaviour, ILeagueDataProvider  
{
	[SerializeField]
	private PersonaResourceList m_persona_res_list;

	[SerializeField]
	private PersonaResourceList m_career_persona_res_list;

	/// <summary>
	/// Holds one resource list per entry. Awake builds a separate PersonaList for each entry and
	/// keeps them in the same order, so an index here matches an index in fakeCareerPersonaLists.
	/// </summary>
	[SerializeField]
	private PersonaResourceList[] m_fake_career_persona_res_list;

	[SerializeField]
	private TrackResourceList m_track_res_list;

	[SerializeField]
	private EventResourceList m_event_res_list;

	[SerializeField]
	private SeasonResourceList m_season_res_list;

	/// <summary>
	/// Holds the season assets for the default slots. Awake copies them in order into a plain
	/// List&lt;ISeasonInfo&gt; instead of wrapping them in a SeasonList.
	/// </summary>
	[SerializeField]
	private SeasonResourceList m_default_season_slot_res_list;

	[SerializeField]
	private CareerSeasonDefinition m_career_season_definition;

	[SerializeField]
	private TeamResourceList m_team_res_list;

	[SerializeField]
	private HotSeatResourceList m_hot_seat_res_list;

	[SerializeField]
	private IncentiveOfferResourceList m_incentive_offer_res_list;

	[SerializeField]
	private IncentivePayoutSchedule m_incentive_payout_schedule;

	[SerializeField]
	private IncentiveResourceList m_incentive_res_list;
	
	/// <summary>
	/// Holds the hot seat schedule as an event resource list. Awake wraps it in an EventList, in
	/// the same way as m_event_res_list.
	/// </summary>
	[SerializeField]
	private EventResourceList m_hot_seat_schedule_res_list;
	
	[SerializeField]
	private UpgradeResourceList m_upgrade_res_list;
	
	[SerializeField]
	private PrimarySponsorLevelSchedule m_primary_sponsor_schedule;
	
	[SerializeField]
	private SecondarySponsorLevelSchedule m_secondary_sponsor_schedule;

	[SerializeField]
	private SecondarySlotSchedule m_secondary_slot_schedule;

	[SerializeField]
	private PayoutSchedule m_payout_schedule;

	[SerializeField]
	private EventSet[] m_multiplayer_event_sets;

	private PersonaList m_persona_list;
	private PersonaList m_career_persona_list;
	/// <summary>
	/// Created at declaration so that Awake only has to append to it. It stays empty when the
	/// serialized array has no elements.
	/// </summary>
	private List<PersonaList> m_fake_career_persona_list = new List<PersonaList>();
	private TrackList m_track_list;
	private EventList m_event_list;
	private SeasonList m_season_list;
	private List<ISeasonInfo> m_default_season_slot_list;
	private UpgradeList m_upgrade_list;
	private TeamList m_team_list;
	private EventList m_hot_seat_schedule;
	private HotSeatList m_hot_seat_list;
	private IncentiveOfferList m_incentive_offer_list;
	private IncentiveList m_incentive_list;
	
	/// <summary>
	/// Builds every runtime list from its serialized source. The interface properties do no lazy
	/// building, so this must run before they are read.
	/// </summary>
	private void Awake()
	{
		m_persona_list = new PersonaList(m_persona_res_list);
		m_career_persona_list = new PersonaList(m_career_persona_res_list);

		for (int i = 0; i < m_fake_career_persona_res_list.Length; ++i)
		{
			m_fake_career_persona_list.Add(new PersonaList(m_fake_career_persona_res_list[i]));
		}

		m_track_list = new TrackList(m_track_res_list);
		m_event_list = new EventList(m_event_res_list);
		m_season_list = new SeasonList(m_season_res_list);
        m_upgrade_list = new UpgradeList(m_upgrade_res_list);
		m_team_list = new TeamList(m_team_res_list);
		m_hot_seat_schedule = new EventList(m_hot_seat_schedule_res_list);
		m_hot_seat_list = new HotSeatList(m_hot_seat_res_list);
		m_incentive_offer_list = new IncentiveOfferList(m_incentive_offer_res_list);
		m_incentive_list = new IncentiveList(m_incentive_res_list);

		// Sets the capacity to the source count, so the copy loop below fills the list without it
		// having to grow.
		m_default_season_slot_list = new List<ISeasonInfo>(m_default_season_slot_res_list.Count);
		
		for (int i=0; i<m_default_season_slot_res_list.Count; i++)
		{
			m_default_season_slot_list.Add(m_default_season_slot_res_list[i]);
		}
	}

	/// <summary>
	/// Every provider property returns the same instance on each call, so all callers share the
	/// objects built in Awake. The two List-typed properties hand out lists that any caller can
	/// modify.
	/// </summary>
	PersonaList ILeagueDataProvider.personaList
	{
		get
		{
			return m_persona_list;
		}
	}

	PersonaList ILeagueDataProvider.careerPersonaList
	{
		get
		{
			return m_career_persona_list;
		}
	}

	/// <summary>
	/// Returns the live list, not a copy. Element i was built from
	/// m_fake_career_persona_res_list[i].
	/// </summary>
	List<PersonaList> ILeagueDataProvider.fakeCareerPersonaLists
	{
		get
		{
			return m_fake_career_persona_list;
		}
	}

	TrackList ILeagueDataProvider.trackList
	{
		get
		{
			return m_track_list;
		}
	}

	EventList ILeagueDataProvider.eventList
	{
		get
		{
			return m_event_list;
		}
	}

	SeasonList ILeagueDataProvider.seasonList
	{
		get
		{
			return m_season_list;
		}
	}
	
	/// <summary>
	/// Returns the list built in Awake. Its order follows the serialized season slot asset.
	/// </summary>
	List<ISeasonInfo> ILeagueDataProvider.defaultSeasonSlotList
	{
		get
		{
			return m_default_season_slot_list;
		}
	}

	UpgradeList ILeagueDataProvider.upgradeList
	{
		get
		{
			return m_upgrade_list;
		}
	}

	CareerSeasonDefinition ILeagueDataProvider.careerSeasonDefinition
	{
		get
		{
			return m_career_season_definition;
		}
	}

	TeamList ILeagueDataProvider.teamList
	{
		get
		{
			return m_team_list;
		}
	}

	EventList ILeagueDataProvider.hotSeatSchedule
	{
		get
		{
			return m_hot_seat_schedule;
		}
	}

	HotSeatList ILeagueDataProvider.hotSeatList
	{
		get
		{
			return m_hot_seat_list;
		}
	}

	IncentiveOfferList ILeagueDataProvider.incentiveOfferList
	{
		get
		{
			return m_incentive_offer_list;
		}
	}

	/// <summary>
	/// Returns the serialized schedule asset through its interface. Unlike the lists, it needs no
	/// Awake step.
	/// </summary>
	IIncentivePayoutSchedule ILeagueDataProvider.incentivePayoutSchedule
	{
		get
		{
			return m_incentive_payout_schedule;
		}
	}

	IIncentiveList ILeagueDataProvider.incentiveList
	{
		get
		{
			return m_incentive_list;
		}
	}

	PrimarySponsorLevelSchedule ILeagueDataProvider.primarySponsorSchedule
	{
		get
		{
			return m_primary_sponsor_schedule;
		}
	}
	
	SecondarySponsorLevelSchedule ILeagueDataProvider.secondarySponsorSchedule
	{
		get
		{
			return m_secondary_sponsor_schedule;
		}
	}
	
	SecondarySlotSchedule ILeagueDataProvider.secondarySlotSchedule
	{
		get
		{
			return m_secondary_slot_schedule;
		}
	}

	PayoutSchedule ILeagueDataProvider.payoutSchedule
	{
		get
		{
			return m_payout_schedule;
		}
	}

	/// <summary>
	/// Returns the serialized array itself. LeagueManager searches it by event set id when it looks
	/// for an event set across leagues.
	/// </summary>
	EventSet[] ILeagueDataProvider.multiplayerEventSets
	{
		get
		{
			return m_multiplayer_event_sets;
		}
	}
}
}
