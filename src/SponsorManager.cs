/*
 * Tracks the player's primary sponsor and the secondary sponsor placed in each slot, and looks
 * sponsors up in the primary and secondary level schedules from the game data provider. Fan count
 * picks the current sponsor level and which slots are open. Lookups by id scan the schedules in
 * stored order, and a sponsor's index in that order becomes the level in its asset locator. With
 * no primary sponsor set, the asset methods return defaults built from the current league's car
 * model. Save data stores only ids, which NotifyLoad resolves back against the schedules.
 */
using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.GameState;

public class SponsorManager : ISponsorManager, IGameStateSaveable
{

	/// <summary>
	/// Null until a sponsor is set or loaded; several methods treat null as the tutorial state.
	/// </summary>
	private IPrimarySponsorInfo m_primary_sponsor; //The brand on the side of the car
	private Dictionary<SecondarySlot, ISecondarySponsorInfo> m_secondary_slots = new Dictionary<SecondarySlot, ISecondarySponsorInfo>(); //Brands that fill the other sponsor slots

	/// <summary>
	/// Resolves the primary sponsor and every filled secondary slot into asset locators. Secondary
	/// ids with no schedule entry are skipped, so the array can be shorter than the slot count.
	/// </summary>
	public DORNEMEX.SponsorAssetConfiguration GetSponsorAssetConfiguration()
	{
		if (m_primary_sponsor == null) //This means we are in the tutorial so we need to create a default config
		{
			return generate_default_configuration();
		}
		else
		{
			var secondaryLocators = new List<SponsorAssetLocator>();
			foreach (var kvp in m_secondary_slots)
			{
				var locator = GetSponsorAssetLocator(kvp.Value.id);
				if (locator != null)
					secondaryLocators.Add(locator);
			}
			return new SponsorAssetConfiguration
			{
				primary = GetSponsorAssetLocator(m_primary_sponsor.id),
				secondary = secondaryLocators.ToArray()
			};
		}
	}

	/// <summary>
	/// The primary schedule is searched first, so an id found in both schedules resolves to its
	/// primary entry. The locator's level is the index of the first schedule level holding the id,
	/// not its rank by fans. Returns null when neither schedule has the id.
	/// </summary>
	public DORNEMEX.SponsorAssetLocator GetSponsorAssetLocator(SponsorId id)
	{
		DORNEMEX.PrimarySponsorLevelSchedule primarySchedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().primarySponsorLevelSchedule;
		DORNEMEX.SecondarySponsorLevelSchedule secondarySchedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().secondarySponsorLevelSchedule;
		SponsorAssetInfo info = new SponsorAssetInfo();

		find_primary_sponsor_in_schedule(out info, primarySchedule, id);
		if (info.sponsor != null)
		{
			return new SponsorAssetLocator(info.sponsor.baseName, info.level);
		}
		else
		{
			find_secondary_sponsor_in_schedule(out info, secondarySchedule, id);
			if (info.sponsor != null)
			{
				return new SponsorAssetLocator(info.sponsor.baseName, info.level);
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Copies the schedule into a list and sorts it ascending by fansRequired, then returns the
	/// highest level whose threshold the fan count meets. With thresholds 0, 100 and 500, a count
	/// of 250 stops at 500 and returns the 100 level, and 600 finishes the loop and returns the 500
	/// level. A count below the lowest threshold still gets the first level. The schedule must not
	/// be empty.
	/// </summary>
	public ISecondarySponsorLevel GetSecondarySponsorLevel(int fanCount)
	{
		DORNEMEX.SecondarySponsorLevelSchedule schedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().secondarySponsorLevelSchedule;

		List<ISecondarySponsorLevel> sorted = new List<ISecondarySponsorLevel>();
		for (int i = 0; i < schedule.Count; i++)
		{
			sorted.Add(schedule[i]);
		}
		sorted.Sort(sort_secondary_level_by_fans_required);

		for (int i = 0; i < sorted.Count; i++)
		{
			if (fanCount < sorted[i].fansRequired)
			{
				if (i > 0)
					return sorted[i - 1];
				else
					return sorted[0]; //No fans, show the first thing on the list
			}
		}
		return sorted[sorted.Count - 1];
	}

	/// <summary>
	/// Same selection as GetSecondarySponsorLevel, over the primary schedule.
	/// </summary>
	public IPrimarySponsorLevel GetPrimarySponsorLevel(int fanCount)
	{
		DORNEMEX.PrimarySponsorLevelSchedule schedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().primarySponsorLevelSchedule;

		List<IPrimarySponsorLevel> sorted = new List<IPrimarySponsorLevel>();
		for (int i = 0; i < schedule.Count; i++)
		{
			sorted.Add(schedule[i]);
		}
		sorted.Sort(sort_primary_level_by_fans_required);

		for (int i = 0; i < sorted.Count; i++)
		{
			if (fanCount < sorted[i].fansRequired)
			{
				if (i > 0)
					return sorted[i - 1];
				else
					return sorted[0]; //No fans, show the first thing on the list
			}
		}
		return sorted[sorted.Count - 1];
	}

	/// <summary>
	/// Returns every slot whose fansRequired is at or below the fan count, ordered ascending by
	/// threshold. With slots at 0, 200 and 1000 and 200 fans, the first two are returned.
	/// </summary>
	public ISecondarySlotInfo[] GetAvailableSecondarySlots(int fanCount)
	{
		List<ISecondarySlotInfo> availableSlots = new List<ISecondarySlotInfo>();
		DORNEMEX.SecondarySlotSchedule schedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().secondarySlotSchedule;
		List<ISecondarySlotInfo> sortedSlots = new List<ISecondarySlotInfo>();
		for (int i = 0; i < schedule.Count; i++)
		{
			sortedSlots.Add(schedule[i]);
		}
		sortedSlots.Sort(sort_slots_by_fans_required);

		for (int i = 0; i < sortedSlots.Count; ++i)
		{
			if (fanCount >= sortedSlots[i].fansRequired)
			{
				availableSlots.Add(sortedSlots[i]);
			}
		}
		return availableSlots.ToArray();
	}

	public IPrimarySponsorInfo GetCurrentPrimarySponsor()
	{
		return m_primary_sponsor;
	}

	/// <summary>
	/// Returns null when nothing has been placed in the slot.
	/// </summary>
	public ISecondarySponsorInfo GetCurrentSecondarySponsorForSlot(ISecondarySlotInfo slot)
	{
		ISecondarySponsorInfo data;
		m_secondary_slots.TryGetValue(slot.slot, out data);
		return data;
	}

	/// <summary>
	/// Mathf.RoundToInt rounds to nearest, taking the even integer at .5. A payout of 1000 with
	/// multiplier 1.25 gives 1250.
	/// </summary>
	public int GetSlotModifiedSponsorPayout(ISecondarySponsorInfo info, ISecondarySlotInfo slot)
	{
		return Mathf.RoundToInt(info.payOut * slot.multiplier);
	}

	/// <summary>
	/// Positions are zero-based, so first place is 0 and a top-three finish is 0, 1 or 2. Challenge
	/// types not listed fall to default and return false.
	/// </summary>
	public bool WasChallengeCompleted(SponsorChallengeType challenge, DORNEMEX.GameState.ISPRaceResults raceResults, ParticipantId id)
	{
		switch (challenge)
		{
			case SponsorChallengeType.SECONDARY_FIRST_PLACE: if (raceResults.GetParticipantsRaceResult(id).finishPosition == 0) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_THREE: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 3) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_FIVE: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 5) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_TEN: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 10) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_FIFTEEN: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 15) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_TWENTY: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 20) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_TWENTY_FIVE: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 25) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_THIRTY: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 30) return true; break;
			case SponsorChallengeType.SECONDARY_TOP_THIRTY_FIVE: if (raceResults.GetParticipantsRaceResult(id).finishPosition < 35) return true; break;
			case SponsorChallengeType.SECONDARY_LED_LAP: if (raceResults.GetParticipantsRaceResult(id).lapsLed > 0) return true; break;
			// Fails only if some participant has a strictly lower fastest lap, so a tie with the
			// best time still counts as completed. The loop also compares the participant against
			// itself.
			case SponsorChallengeType.SECONDARY_FASTEST_LAP:
				for (int i = 0; i < raceResults.participantRaceResults.Count; ++i)
				{
					if (raceResults.participantRaceResults[i].fastestLap < raceResults.GetParticipantsRaceResult(id).fastestLap)
						return false;
				}
				return true;
			// Fails only if someone led strictly more laps, so ties count as completed.
			case SponsorChallengeType.SECONDARY_MOST_LAPS_LED:
				for (int i = 0; i < raceResults.participantRaceResults.Count; ++i)
				{
					if (raceResults.participantRaceResults[i].lapsLed > raceResults.GetParticipantsRaceResult(id).lapsLed)
						return false;
				}
				return true;
			case SponsorChallengeType.SECONDARY_POLE_QUALIFY: if (raceResults.GetParticipantsRaceResult(id).qualifyPosition == 0) return true; break; //  position is zero-based
			case SponsorChallengeType.SECONDARY_QUALIFY_TOP_TWENTY: if (raceResults.GetParticipantsRaceResult(id).qualifyPosition < 20) return true; break;
			case SponsorChallengeType.SECONDARY_QUALIFY_TOP_TEN: if (raceResults.GetParticipantsRaceResult(id).qualifyPosition < 10) return true; break;
			default: break;
		}
		return false;
	}

	/// <summary>
	/// An id missing from the primary schedule leaves the current sponsor unchanged.
	/// </summary>
	public void SetPrimarySponsor(SponsorId id)
	{
		DORNEMEX.PrimarySponsorLevelSchedule primarySchedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().primarySponsorLevelSchedule;
		SponsorAssetInfo info = new SponsorAssetInfo();
		find_primary_sponsor_in_schedule(out info, primarySchedule, id);
		if (info.sponsor != null)
		{
			if (info.sponsor is IPrimarySponsorInfo)
			{
				if ((IPrimarySponsorInfo)info.sponsor != m_primary_sponsor)
					m_primary_sponsor = (IPrimarySponsorInfo)info.sponsor;
			}
		}
	}
	/// <summary>
	/// Overwrites any sponsor already in the slot. An id missing from the secondary schedule leaves
	/// the slot as it was.
	/// </summary>
	public void SetSecondarySponsorForSlot(SponsorId id, ISecondarySlotInfo slot)
	{

		DORNEMEX.SecondarySponsorLevelSchedule secondarySchedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().secondarySponsorLevelSchedule;
		SponsorAssetInfo info = new SponsorAssetInfo();
		find_secondary_sponsor_in_schedule(out info, secondarySchedule, id);
		if (info.sponsor != null && info.sponsor is ISecondarySponsorInfo)
		{
			m_secondary_slots[slot.slot] = (ISecondarySponsorInfo)info.sponsor;
		}
	}

	/// <summary>
	/// Builds locators for every sponsor in the level matching the current fan count. When
	/// include_current is true, the array gets one extra entry at the end for the current sponsor;
	/// a level with 3 sponsors gives 4 entries, with the current one at index 3. That entry may
	/// repeat one already in the list.
	/// </summary>
	public DORNEMEX.SponsorAssetLocator[] GetPrimaryAssetLocators(bool include_current = true)
	{
		int fan_cnt = DORNEMEX.GameState.GSProxy.gameState.GetFans().GetFanCount();
		IPrimarySponsorInfo[] sponsors = GetPrimarySponsorLevel(fan_cnt).sponsors;
		int num_sponsors = sponsors.Length + (include_current ? 1 : 0);
		SponsorAssetLocator[] locators = new SponsorAssetLocator[num_sponsors];
		for (int i = 0; i < sponsors.Length; ++i)
		{
			SponsorId id = sponsors[i].id;
			locators[i] = GetSponsorAssetLocator(id);
		}
		if (include_current)
		{
			locators[num_sponsors - 1] = GetCurrentPrimaryAssetLocator();
		}
		return locators;
	}

	/// <summary>
	/// Falls back to the default locator, the same one GetSponsorAssetConfiguration uses, when no
	/// primary sponsor is set.
	/// </summary>
	public DORNEMEX.SponsorAssetLocator GetCurrentPrimaryAssetLocator()
	{
		if (m_primary_sponsor == null) //In the tutorial the first sponsor is null until you visit the sponsor screen
			return generate_default_primary_asset_locator();
		else
			return GetSponsorAssetLocator(m_primary_sponsor.id);
	}

	/// <summary>
	/// Returns an empty array while no primary sponsor is set, matching the empty secondary list in
	/// the default configuration.
	/// </summary>
	public DORNEMEX.SponsorAssetLocator[] GetSecondaryAssetLocators()
	{
		if (m_primary_sponsor == null)
			return new SponsorAssetLocator[0];

		int fan_cnt = DORNEMEX.GameState.GSProxy.gameState.GetFans().GetFanCount();
		ISecondarySponsorInfo[] sponsors = GetSecondarySponsorLevel(fan_cnt).sponsors;
		SponsorAssetLocator[] locators = new SponsorAssetLocator[sponsors.Length];
		for (int i = 0; i < locators.Length; ++i)
		{
			SponsorId id = sponsors[i].id;
			locators[i] = GetSponsorAssetLocator(id);
		}
		return locators;
	}

	/// <summary>
	/// Leaves info.sponsor null and info.level 0 when no level has the id. The first matching level
	/// wins.
	/// </summary>
	private void find_secondary_sponsor_in_schedule(out SponsorAssetInfo info, DORNEMEX.SecondarySponsorLevelSchedule schedule, SponsorId id)
	{
		info = new SponsorAssetInfo();
		for (int i = 0; i < schedule.Count; i++)
		{
			var sponsor = find_secondary_sponsor_in_level(schedule[i], id);
			if (sponsor != null)
			{
				info.sponsor = sponsor;
				info.level = i;
				break;
			}
		}
	}

	/// <summary>
	/// Same search as find_secondary_sponsor_in_schedule, over the primary schedule.
	/// </summary>
	private void find_primary_sponsor_in_schedule(out SponsorAssetInfo info, DORNEMEX.PrimarySponsorLevelSchedule schedule, SponsorId id)
	{
		info = new SponsorAssetInfo();
		for (int i = 0; i < schedule.Count; i++)
		{
			var sponsor = find_primary_sponsor_in_level(schedule[i], id);
			if (sponsor != null)
			{
				info.sponsor = sponsor;
				info.level = i;
				break;
			}
		}
	}

	private ISecondarySponsorInfo find_secondary_sponsor_in_level(ISecondarySponsorLevel level, SponsorId id)
	{
		for (int i = 0; i < level.sponsors.Length; ++i)
		{
			if (level.sponsors[i].id == id)
				return level.sponsors[i];
		}
		return null;
	}

	private IPrimarySponsorInfo find_primary_sponsor_in_level(IPrimarySponsorLevel level, SponsorId id)
	{
		for (int i = 0; i < level.sponsors.Length; ++i)
		{
			if (level.sponsors[i].id == id)
				return level.sponsors[i];
		}
		return null;
	}

	/// <summary>
	/// Comparison for List.Sort, giving ascending fansRequired. The two comparators below follow
	/// the same rule.
	/// </summary>
	private int sort_secondary_level_by_fans_required(ISecondarySponsorLevel a, ISecondarySponsorLevel b)
	{
		return a.fansRequired - b.fansRequired;
	}

	private int sort_primary_level_by_fans_required(IPrimarySponsorLevel a, IPrimarySponsorLevel b)
	{
		return a.fansRequired - b.fansRequired;
	}

	private int sort_slots_by_fans_required(ISecondarySlotInfo a, ISecondarySlotInfo b)
	{
		return a.fansRequired - b.fansRequired;
	}

	private DORNEMEX.SponsorAssetConfiguration generate_default_configuration()
	{
		return new DORNEMEX.SponsorAssetConfiguration() { primary = generate_default_primary_asset_locator(), secondary = new DORNEMEX.SponsorAssetLocator[0] };
	}

	/// <summary>
	/// The asset name is the current league's car model plus "_DEFAULT". Level -1 marks a locator
	/// that comes from no schedule level.
	/// </summary>
	private DORNEMEX.SponsorAssetLocator generate_default_primary_asset_locator()
	{
		return new DORNEMEX.SponsorAssetLocator(DORNEMEX.GameState.GSProxy.playerState.GetCarModelForLeague(DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType).ToString() + "_DEFAULT", -1);
	}



	/// <summary>
	/// Writes the slot map as two parallel lists in the same iteration order, so index i pairs a
	/// slot with its sponsor id. With no primary sponsor, primarySponsorId keeps its default value.
	/// </summary>
	public object GetSaveData()
	{
		SponsorManagerSaveable data = new SponsorManagerSaveable();

		//Add secondary sponsor Ids and their SecondarySlotAssociations
		foreach (var kvp in m_secondary_slots)
		{
			data.slotList.Add(kvp.Key);
			data.secondarySponsorIdList.Add(kvp.Value.id);
		}

		//Add primary sponsor Id
		if (m_primary_sponsor != null)
			data.primarySponsorId = m_primary_sponsor.id;

		return data;
	}

	/// <summary>
	/// Returns false without touching state when data is null or of another type.
	/// </summary>
	public bool NotifyLoad(System.Object data)
	{
		if (data == null)
		{
			return false;
		}

		SponsorManagerSaveable parsed_data = null;
		if (data is SponsorManagerSaveable)
		{
			parsed_data = (SponsorManagerSaveable)data;
		}
		else
		{
			return false;
		}


		// Builds a new map and swaps it in at the end. Saved ids that no longer appear in the
		// secondary schedule are dropped. Slots are unique keys in the saved map, so Add meets no
		// duplicates from GetSaveData output.
		var new_map = new Dictionary<SecondarySlot, ISecondarySponsorInfo>();
		for (int i = 0; i < parsed_data.slotList.Count; i++)
		{
			SecondarySponsorLevelSchedule schedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().secondarySponsorLevelSchedule;
			SponsorAssetInfo val;
			find_secondary_sponsor_in_schedule(out val, schedule, parsed_data.secondarySponsorIdList[i]);
			if (val.sponsor != null)
				new_map.Add(parsed_data.slotList[i], (ISecondarySponsorInfo)val.sponsor);
		}
		m_secondary_slots = new_map;


		// If the saved primary id is not found, the previous primary sponsor is kept.
		PrimarySponsorLevelSchedule primarySchedule = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().primarySponsorLevelSchedule;
		SponsorAssetInfo primaryInfo;
		find_primary_sponsor_in_schedule(out primaryInfo, primarySchedule, parsed_data.primarySponsorId);
		if (primaryInfo.sponsor != null)
			m_primary_sponsor = (IPrimarySponsorInfo)primaryInfo.sponsor;

		return true;
	}

	//The save object for sponsor data
	//This is not in its own source file because we don't anticipate updating the format for this object
	//If that changes, this class should be put in its own file like GarageSaveable and FriendsSaveable
	class SponsorManagerSaveable
	{
		//Data on primary sponsor
		public SponsorId primarySponsorId;

		//Data on secondary sponsors
		public List<SecondarySlot> slotList = new List<SecondarySlot>();
		/// <summary>
		/// Parallel to slotList: entry i is the sponsor placed in slotList[i].
		/// </summary>
		public List<SponsorId> secondarySponsorIdList = new List<SponsorId>();
	}
	/// <summary>
	/// Result of a schedule search: the matched sponsor, or null, and the index of the level that
	/// holds it.
	/// </summary>
	private struct SponsorAssetInfo
	{
		public ISponsorInfo sponsor;
		public int level;
	}

}
