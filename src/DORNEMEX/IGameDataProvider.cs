/*
 * Read-only access point for the game's data catalogues: personas, tracks, events, upgrades,
 * seasons, teams, hot seat data, incentives, payout and sponsor schedules, tweets, unlocks and car
 * numbers. Every member is a getter with no setter, so consumers can read but not replace these
 * catalogues through this interface.
 */
using System.Collections.Generic;

namespace DORNEMEX
{
	public interface IGameDataProvider
	{
		IPersonaList personaList
		{
			get;
		}

		ITrackList trackList
		{
			get;
		}

		IEventList eventList
		{
			get;
		}

		IUpgradeList upgradeList
		{
			get;
		}

		ISeasonList championshipSeasonList
		{
			get;
		}

		/// <summary>
		/// Unlike the other members this exposes a concrete List, so callers holding it can add or
		/// remove entries.
		/// </summary>
		List<ISeasonInfo> championshipDefaultSeasonSlotList
		{
			get;
		}

		IEventSet[] multiplayerEventSets
		{
			get;
		}

		CareerSeasonDefinition careerSeasonDefinition
		{
			get;
		}

		ITeamList teamList
		{
			get;
		}

		IEventList hotSeatSchedule
		{
			get;
		}

		IHotSeatList hotSeatList
		{
			get;
		}

		IIncentiveOfferList incentiveOfferList
		{
			get;
		}

		IIncentivePayoutSchedule incentivePayoutSchedule
		{
			get;
		}

		IIncentiveList incentiveList
		{
			get;
		}

		PayoutSchedule payoutSchedule
		{
			get;
		}

		SecondarySlotSchedule secondarySlotSchedule
		{
			get;
		}

		PrimarySponsorLevelSchedule primarySponsorLevelSchedule
		{
			get;
		}

		SecondarySponsorLevelSchedule secondarySponsorLevelSchedule
		{
			get;
		}

		TweetList tweetList
		{
			get;
		}

		ChallengeUnlockList challengeUnlockList
		{
			get;
		}

		ICareerCarNumberList careerCarNumberList
		{
			get;
		}
	}
}
