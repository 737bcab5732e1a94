/*
 * Answers the career player-state queries with fixed values: most return constants, null or false
 * and ignore their league argument, and only the team, incentive and hot-seat queries build
 * display objects. A private helper assembles a team for a league from the league manager
 * singleton (logo) and from the current league data provider's persona list. The joined-teams list
 * and the active hot seat both reuse that helper with the truck league. No state is kept between
 * calls, so every call returns newly built objects.
 */
using System.Collections.Generic;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
    public class FakeCareerPlayerState : ICareerPlayerState
    {
        public FakeCareerPlayerState()
        {

        }

        /// <summary>
        /// Fills a team display for league_type; ranking is 3 plus the enum's integer value, so a
        /// league whose value is 2 gets ranking 5.
        /// </summary>
        private TeamDisplay create_default_team(LeagueType league_type)
        {
            TeamDisplay t = new TeamDisplay();
            t.incentiveRating = 0;
            t.league = league_type;
            t.leagueLogo = Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league_type).logo;
            t.payout = 1000;
            t.ranking = 3 + (int)league_type;
            t.teamName = "Team " + league_type.ToString() + " Name";

            t.members = new List<IPersona>();
            // The league's integer value indexes fakeCareerPersonaLists, so every LeagueType
            // passed here must map to an existing list position.
            foreach (Persona p in Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().fakeCareerPersonaLists[
                (int)league_type])
            {
                t.members.Add(p);
            }
            // The team logo is taken from the first member, so an empty persona list for the
            // league throws ArgumentOutOfRangeException here.
            t.teamLogo = PersonaAssetWarehouse.GetTeamLogo(t.members[0]);

            // The manufacturer logo is also looked up by the league's integer value rather than by
            // a team id.
            t.manufacturerLogo = UIAssetWarehouse.GetManufacturerLogo((int)league_type);
            // Only the team name varies in this text; the rest is the same for every league.
            t.description = "With more than 315 victories going in to the 2015 season across all Apex Racing national series, " +
                t.teamName + " is the winningest team in the garage. The team is headquarted in Riverton, Example State, in a facility that includes over" +
                " 13,000 square feet of museum space.";
            return t;
        }

        CarAppearanceId ICareerPlayerState.GetNextEventAppearance() { return null; }
        UnityEngine.Sprite ICareerPlayerState.GetPlayerPic() { return null; }
        bool ICareerPlayerState.PlayerIsInHotSeatLeague() { return false; }
        LeagueType ICareerPlayerState.GetHotSeatLeague() { return LeagueType.TRUCK; }
        /// <summary>
        /// This and the neighbouring queries return the same value whatever league is passed in.
        /// </summary>
        int ICareerPlayerState.GetPlayerRank(LeagueType league) { return 5; }
        bool ICareerPlayerState.IsFirstFullSeason(LeagueType league) { return false; }
        bool ICareerPlayerState.PlayerIsInLeague(LeagueType league) { return false; }
        int ICareerPlayerState.GetMoney() { return 867000; }
        int ICareerPlayerState.GetFans() { return 20000; }
        bool ICareerPlayerState.HasMomentum() { return false; }
        bool ICareerPlayerState.JustGainedMomentum() { return false; }
        List<TeamDisplay> ICareerPlayerState.GetJoinedTeams()
        {
            // A new single-entry list is built on each call, holding one truck-league team.
            return new List<TeamDisplay>(){create_default_team(LeagueType.TRUCK)};
        }

        TeamDisplay ICareerPlayerState.GetJoinedTeamByLeague(LeagueType league)
        {
            return null;
        }

        TeamDisplay ICareerPlayerState.GetJoinedTeamByLeagueInRecentSeason(LeagueType league_type)
        {
            return null;
        }

        /// <summary>
        /// league_type is ignored; the appearance is always the default one for the default
        /// persona.
        /// </summary>
        CarAppearanceId ICareerPlayerState.GetPlayerTeamAppearance(LeagueType league_type)
        {
            return CarAppearanceManager.GetDefaultCarAppearanceForPersona(GSProxy.GetDefaultPersona().id);
        }

        /// <summary>
        /// Goal race counts 2 + 2 + 1 add up to the contract's 5 races, and successes 1 + 0 + 1
        /// give 2 goals met.
        /// </summary>
        IncentiveDisplay ICareerPlayerState.GetCurrentIncentive(LeagueType league)
        {
            IncentiveDisplay inc = new IncentiveDisplay();
            inc.goals = new IncentiveGoalDisplay[3];
            // goal is re-created before each slot is filled; reusing one object would make all
            // three array entries the same goal.
            IncentiveGoalDisplay goal = new IncentiveGoalDisplay();
            goal.numberOfRaces = 2;
            goal.successes = 1;
            goal.goalDescription = "Top 10";
            inc.goals[0] = goal;

            goal = new IncentiveGoalDisplay();
            goal.numberOfRaces = 2;
            goal.successes = 0;
            goal.goalDescription = "Top 5";
            inc.goals[1] = goal;

            goal = new IncentiveGoalDisplay();
            goal.numberOfRaces = 1;
            goal.successes = 1;
            goal.goalDescription = "Win";
            inc.goals[2] = goal;

            inc.numberOfRaces = 5;
            inc.numberOfRacesCompleted = 5;
            inc.payout = 150000;
            return inc;
        }

        /// <summary>
        /// Accepting does nothing, so GetCurrentIncentive keeps returning the same contract
        /// afterwards.
        /// </summary>
        void ICareerPlayerState.AcceptIncentiveContract(
            IncentiveId incentive_id,
            LeagueType league
        ) {
        }

        HotSeatDisplay ICareerPlayerState.GetActiveHotSeat()
        {
            // The car is resolved from the default persona's default appearance id, the same id
            // GetPlayerTeamAppearance returns.
            return new HotSeatDisplay()
            {
                finishPosRequired = 9,
                payout = 100000,
                team = create_default_team(LeagueType.TRUCK),
                carToDrive = CarAppearanceManager.GetCarAppearance(
                    CarAppearanceManager.GetDefaultCarAppearanceForPersona(GSProxy.GetDefaultPersona().id)
                )
            };
        }

        float ICareerPlayerState.GetRecentPosUpRaceTimeDelta()
        {
            // Both race-time deltas are fixed at -1 and do not depend on any race.
            return -1;
        }

        float ICareerPlayerState.GetRecentPosDownRaceTimeDelta()
        {
            return -1;
        }
    }
}
