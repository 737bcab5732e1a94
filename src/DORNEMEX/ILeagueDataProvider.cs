/*
 * Declares read-only access to league data: personas, tracks, events, seasons, upgrades, teams,
 * hot seats, incentives, sponsor and slot schedules, payouts and multiplayer event sets.
 * fakeCareerPersonaLists holds several persona lists rather than one, and multiplayerEventSets is
 * an array.
 */
using System.Collections.Generic;

namespace DORNEMEX
{
    public interface ILeagueDataProvider
    {
        PersonaList personaList { get; }
        PersonaList careerPersonaList { get; }
        List<PersonaList> fakeCareerPersonaLists { get; }
        TrackList trackList { get; }
        EventList eventList { get; }
        SeasonList seasonList { get; }
        List<ISeasonInfo> defaultSeasonSlotList { get; }
        UpgradeList upgradeList { get; }
        CareerSeasonDefinition careerSeasonDefinition { get; }
        TeamList teamList { get; }
        EventList hotSeatSchedule { get; }
        HotSeatList hotSeatList { get; }

        IncentiveOfferList incentiveOfferList { get; }
        IIncentivePayoutSchedule incentivePayoutSchedule { get; }
        IIncentiveList incentiveList { get; }
        PrimarySponsorLevelSchedule primarySponsorSchedule { get; }
        SecondarySponsorLevelSchedule secondarySponsorSchedule { get; }
        SecondarySlotSchedule secondarySlotSchedule { get; }
        PayoutSchedule payoutSchedule { get; }

        EventSet[] multiplayerEventSets { get; }
    }
}
