/*
 * Implements IGameDataProvider by forwarding each property to the current league's data provider.
 * That provider is fetched again from GameDataManager.GetLeagueData() on every access, so results
 * follow whichever league is current when the property is read. Tweets, challenge unlocks and
 * career car numbers come from the GameDataManager singleton instance instead of the league. Every
 * property is virtual so subclasses can replace individual lists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX
{
	public class BaseGameDataProvider : IGameDataProvider
	{
		/// <summary>
		/// Nothing is cached, so a league switch is seen on the next property read.
		/// </summary>
		protected static ILeagueDataProvider get_current_league_dp()
		{
			return GameDataManager.GetLeagueData();
		}

		public virtual IPersonaList 					personaList { get { return get_current_league_dp().personaList; } }
		public virtual ITrackList						trackList { get { return get_current_league_dp().trackList; } }

		public virtual IEventList 						eventList { get { return get_current_league_dp().eventList; } }

		public virtual IUpgradeList 					upgradeList { get { return get_current_league_dp().upgradeList; } }

		public virtual ISeasonList 						championshipSeasonList { get { return get_current_league_dp().seasonList; } }

		public virtual List<ISeasonInfo> 				championshipDefaultSeasonSlotList { get {return get_current_league_dp().defaultSeasonSlotList; } }

		/// <summary>
		/// Array.ConvertAll builds a new array on each read, with each EventSet upcast to
		/// IEventSet. Replacing elements in the returned array does not touch the league's array.
		/// </summary>
		public virtual IEventSet[] 						multiplayerEventSets { get { return Array.ConvertAll<EventSet, IEventSet>(get_current_league_dp().multiplayerEventSets, x => x); } }

		public virtual CareerSeasonDefinition 			careerSeasonDefinition { get { return get_current_league_dp().careerSeasonDefinition; } }

		public virtual ITeamList 						teamList { get { return get_current_league_dp().teamList; } }

		public virtual IEventList 						hotSeatSchedule { get { return get_current_league_dp().hotSeatSchedule; } }  /* hot seat schedule */
		public virtual IHotSeatList 					hotSeatList { get { return get_current_league_dp().hotSeatList; } } /* hot seat event offers */

		public virtual IIncentiveOfferList				incentiveOfferList { get { return get_current_league_dp().incentiveOfferList; } }

		public virtual IIncentivePayoutSchedule			incentivePayoutSchedule { get { return get_current_league_dp().incentivePayoutSchedule; } }

		public virtual IIncentiveList 					incentiveList { get { return get_current_league_dp().incentiveList; } }

		public virtual PayoutSchedule 					payoutSchedule { get { return get_current_league_dp().payoutSchedule; } }
		
		public virtual SecondarySlotSchedule 			secondarySlotSchedule { get { return get_current_league_dp().secondarySlotSchedule; } }

		public virtual PrimarySponsorLevelSchedule 		primarySponsorLevelSchedule { get { return get_current_league_dp().primarySponsorSchedule; } }

		public virtual SecondarySponsorLevelSchedule 	secondarySponsorLevelSchedule { get { return get_current_league_dp().secondarySponsorSchedule; } }

		/// <summary>
		/// These three lists are shared across leagues rather than taken from the league provider.
		/// </summary>
		public virtual TweetList 						tweetList { get { return BaseMonoSingleton < GameDataManager, GameDataManager >.Instance.tweetList; } }
		
		public virtual ChallengeUnlockList 				challengeUnlockList { get { return BaseMonoSingleton < GameDataManager, GameDataManager >.Instance.challengeUnlockList; } }
		
		public virtual ICareerCarNumberList 				careerCarNumberList { get { return BaseMonoSingleton < GameDataManager, GameDataManager >.Instance.careerCarNumberList; } }
		
	}
}
