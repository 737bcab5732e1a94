/*
 * Keeps the career player's state across seasons: the teams joined in each league, the rank in
 * each league, progress through a hot seat season, incentive offers and contracts, momentum,
 * money, fans and the car chosen for next season. Season lifecycle calls on the controller
 * interface drive the changes. NotifyStartNewSeason rebuilds league membership, ranks and the hot
 * seat season. Race results update momentum, and CompleteHotSeat moves the player up the hot seat
 * ladder. NotifyStartPostSeason takes a snapshot of the season's teams and clears them.
 * GetSaveData writes a single blob. NotifyLoad restores its plain fields, and LoadExtraData
 * rebuilds teams, hot seats and incentives from the same blob using the ranks and league flags
 * that NotifyLoad restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState {
    using PlayerRaceResult = DORNEMEX.Game.PlayerRaceResult;
    using CalcMomemntumParams = DORNEMEX.Game.CalcMomemntumParams;
    using HotSeatScheduler = DORNEMEX.Game.HotSeatScheduler;
    using TeamManager = DORNEMEX.Game.TeamManager;
    using MomentumCalculator = DORNEMEX.Game.MomentumCalculator;
    using RaceResultsHandler = DORNEMEX.Game.RaceResultsHandler;
    using SeasonProgress = DORNEMEX.GameState.SeasonProgress;
    using TeamInfo = global::TeamInfo;

    /// <summary>
    /// Exposes a read-only view through ICareerPlayerState, state changes through
    /// ICareerPlayerStateController and persistence through IGameStateSaveable; the interface
    /// members are implemented explicitly, so callers reach them through the interface type.
    /// </summary>
    public class CareerPlayerState : ICareerPlayerState, ICareerPlayerStateController, IGameStateSaveable {
        /// <summary>
        /// One finished hot seat attempt; entries accumulate in m_hot_seats_this_season, are turned
        /// into HotSeatResultSavable when saving and are rebuilt through make_hot_seat when
        /// loading.
        /// </summary>
        private struct HotSeatResult {
            public IHotSeat hotSeat;
            public bool success;
            public EventId eventId;
            public int finishPos;

            public HotSeatResult( IHotSeat hot_seat, bool _success, EventId event_id, int finish_pos ) {
                hotSeat = hot_seat;
                success = _success;
                eventId = event_id;
                finishPos = finish_pos;
            }
        }

        // current status
        private List<TeamDisplay> m_current_teams = new List<TeamDisplay>();
        /// <summary>
        /// Snapshot of m_current_teams taken when the post-season starts, so the teams of the
        /// season just raced can still be queried after m_current_teams is cleared; emptied again
        /// when a new season starts.
        /// </summary>
        private List<TeamDisplay> m_teams_during_season = new List<TeamDisplay>();
        /// <summary>
        /// Teams whose hot seat the player won this season, plus one random attempted team at
        /// post-season if none was won; returned as the unlocked hot seat teams.
        /// </summary>
        private List<TeamId> m_hot_seat_teams = new List<TeamId>();
        /// <summary>
        /// Every team whose hot seat was completed, won or lost; the list is returned by reference
        /// from GetHotSeatExcludeTeams, so callers see later additions.
        /// </summary>
        private List<TeamId> m_hot_seat_exclude_teams = new List<TeamId>();
        /// <summary>
        /// League ranks stay -1 until update_league_rank or SetLeagueRank assigns them.
        /// </summary>
        private int m_cup_rank = -1;
        private int m_xfinity_rank = -1;
        private int m_truck_rank = -1;
        /// <summary>
        /// One-based position on the hot seat ladder; set to MIN_LEAGUE_RANK when a hot seat season
        /// starts and to -1 when there is none.
        /// </summary>
        private int m_hot_seat_rank = -1;
        private bool m_is_in_cup;
        private bool m_is_in_xfinity;
        private bool m_is_in_truck;
        /// <summary>
        /// True while the player races for a promotion into m_hot_seat_league rather than only in
        /// joined leagues.
        /// </summary>
        private bool m_is_in_hot_seat_season;
        /// <summary>
        /// Set by ActivateHotSeat and cleared by CompleteHotSeat; GetActiveHotSeat returns a
        /// display only while it is set.
        /// </summary>
        private bool m_hot_seat_is_active;
        /// <summary>
        /// The scheduled hot seat, or null when none is scheduled; CompleteHotSeat reads it and
        /// then clears it.
        /// </summary>
        private IHotSeat m_hot_seat;
        private List<HotSeatResult> m_hot_seats_this_season = new List<HotSeatResult>();
        /// <summary>
        /// Meaningful only while m_is_in_hot_seat_season is true; update_hot_seat_season leaves the
        /// old value in place when no hot seat season starts.
        /// </summary>
        private LeagueType m_hot_seat_league;

        // team tracking
        private int[] m_hot_seat_team_count = new int[ MAX_LEAGUE_RANK ];

        /// <summary>
        /// Indexed by hot seat rank minus one: the number of won hot seats with teams of that
        /// ranking needed to climb one step. At rank 3 (index 2) three wins with rank 3 teams lift
        /// the rank to 4, and at rank 4 two wins with rank 4 teams lift it to 5;
        /// m_hot_seat_team_count holds those win counts under the same indexing.
        /// </summary>
        private int[] m_hot_seat_ladder = new int[] { 0, 0, 3, 2, 10 };
        /// <summary>
        /// Holds the money; GetMoney reports its total earnings.
        /// </summary>
        private Wallet m_wallet = new Wallet();
        private FansTracker m_fan_tracker = new FansTracker();

        // incentives
        private Incentive m_current_cup_incentive;
        /// <summary>
        /// At most one accepted incentive per league; null when none is held.
        /// </summary>
        private Incentive m_current_xfinity_incentive;
        private Incentive m_current_truck_incentive;

        /// <summary>
        /// At most one pending incentive offer per league; AcceptIncentiveContract picks an
        /// incentive from it, and CompleteIncentive clears it along with the incentive.
        /// </summary>
        private IncentiveOffer m_current_cup_incentive_offer;
        private IncentiveOffer m_current_xfinity_incentive_offer;
        private IncentiveOffer m_current_truck_incentive_offer;

        // momentum & others
        private MomentumCalculator m_momentum_calculator = new MomentumCalculator();
        /// <summary>
        /// Compared as an int against MomentumState values; reset to NOT_STARTED at season start
        /// and at post-season.
        /// </summary>
        private int m_momentum;
        /// <summary>
        /// True only for the race in which momentum first reached STRONG; NotifyReadyToRace clears
        /// it before the next race.
        /// </summary>
        private bool m_just_gained_momentum;
        /// <summary>
        /// Computed by update_started_new_league_flags at season start.
        /// </summary>
        private bool m_is_first_full_cup_season;
        private bool m_is_first_full_xfinity_season;
        /// <summary>
        /// Time deltas from the player's latest race result; -1 until a result with a player entry
        /// is committed.
        /// </summary>
        private float m_recent_pos_up_race_time_delta = -1;
        private float m_recent_pos_down_race_time_delta = -1;

        // next season car info
        private CarAppearanceId m_next_season_car_cup;
        /// <summary>
        /// Per-league car for next season, stored by JoinTeam and cleared when a new season starts.
        /// </summary>
        private CarAppearanceId m_next_season_car_xfinity;
        private CarAppearanceId m_next_season_truck;

        /// <summary>
        /// Ranks run from MIN_LEAGUE_RANK 3 to MAX_LEAGUE_RANK 5; reaching 5 in the top joined
        /// league opens a hot seat season in the league above.
        /// </summary>
        private const int MAX_LEAGUE_RANK = 5;
        private const int MIN_LEAGUE_RANK = 3;
        private const LeagueType INTRO_HOT_SEAT_SEASON = LeagueType.TRUCK;
        /// <summary>
        /// JustGainedMomentum reports true only while the career progress is in this state.
        /// </summary>
        private const CareerProgressState VALID_JUST_GAINED_MOMENTUM_STATE = CareerProgressState.POST_EVENT;

        /// <summary>
        /// init runs update_league_rank(true); with all league flags still false no rank condition
        /// holds, so every rank stays -1.
        /// </summary>
        public CareerPlayerState() {
            init();
        }

        /// <summary>
        /// Rebuilds a live hot seat from saved ids by looking the team up within the hot seat
        /// league; if no team member has the saved driver id, the team's first member is used
        /// instead.
        /// </summary>
        private IHotSeat make_hot_seat( HotSeatScheduler hot_seat_scheduler, TeamManager team_manager, HotSeatSavable hot_seat, LeagueType hot_seat_league ) {
            ITeamInfo team = team_manager.FindTeamByIdAndLeague( hot_seat.teamId, hot_seat_league );
            IPersona driver_to_replace = team.members.Find( p => p.id == hot_seat.driverToReplaceId );
            if( driver_to_replace == null ) {
                driver_to_replace = team.members[0];
            }
            return hot_seat_scheduler.MakeHotSeat( hot_seat.hotSeatId, team, driver_to_replace, hot_seat_league );
        }

        private List<TeamId> get_team_ids( List<TeamDisplay> teams ) {
            List<TeamId> team_ids = new List<TeamId>( teams.Count );
            teams.ForEach( t => team_ids.Add( t.id ) );
            return team_ids;
        }

        /// <summary>
        /// Promotes at most one step per call: at rank 3 with three wins on rank 3 teams, ladder[2]
        /// = 3 &lt;= 3, so the rank becomes 4; with two wins it stays 3.
        /// </summary>
        private void update_hot_seat_rank() {
            int rank_index = m_hot_seat_rank - 1;
            int my_team_count = count_my_hot_seat_teams_by_rank( m_hot_seat_rank );
            if( m_hot_seat_ladder[rank_index] <= my_team_count ) {
                m_hot_seat_rank++;
            }
        }

        /// <summary>
        /// Reads the count of won hot seats whose team ranking equals rank, one-based.
        /// </summary>
        private int count_my_hot_seat_teams_by_rank( int rank ) {
            int rank_index = rank - 1;
            return m_hot_seat_team_count[rank_index];
        }

        private TeamDisplay create_default_team( LeagueType league_type ) {
            var team_display = new TeamDisplay();
            team_display.incentiveRating = 0;
            team_display.league = league_type;
            team_display.leagueLogo = LeagueManager.Instance.GetLeagueInfo( league_type ).logo;
            team_display.payout = 1000;
            team_display.ranking = MIN_LEAGUE_RANK + (int)league_type;
            team_display.teamName = "Team Name";
            team_display.teamLogo = PersonaAssetWarehouse.GetTeamLogo( team_display.members[0] );
            return team_display;
        }

        /// <summary>
        /// Reduces each team to its id and member ids for saving; LoadExtraData rebuilds the full
        /// display from these.
        /// </summary>
        private List<TeamDisplaySaveable> make_team_display_saveable_list( List<TeamDisplay> teams ) {
            List<TeamDisplaySaveable> team_saves = new List<TeamDisplaySaveable>( teams.Count );
            teams.ForEach( t => team_saves.Add( new TeamDisplaySaveable( t ) ) );
            return team_saves;
        }

        private void reset_league_participation() {
            m_is_in_cup = false;
            m_is_in_xfinity = false;
            m_is_in_truck = false;
        }

        /// <summary>
        /// Recomputes the three membership flags from the joined teams; the reset comes first so a
        /// league whose team was left is cleared, and teams of any other league type set no flag.
        /// </summary>
        private void update_league_participation() {
            reset_league_participation();
            for( int i = 0; i < m_current_teams.Count; ++i ) {
                switch( m_current_teams[i].league ) {
                    case LeagueType.CUP:
                        m_is_in_cup = true;
                        break;
                    case LeagueType.XFINITY:
                        m_is_in_xfinity = true;
                        break;
                    case LeagueType.TRUCK:
                        m_is_in_truck = true;
                        break;
                }
            }
        }

        /// <summary>
        /// A league that is this season's hot seat league takes its rank from the ladder; any other
        /// league takes the highest ranking among the teams the career progress lists as available
        /// there.
        /// </summary>
        private int calc_new_league_rank( LeagueType league ) {
            return is_in_hot_seat_league( league ) ? calc_new_league_rank_from_hot_seat() : calc_new_league_rank_from_available_team( league );
        }

        /// <summary>
        /// Returns -1 when no team is available in the league.
        /// </summary>
        private int calc_new_league_rank_from_available_team( LeagueType league ) {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            List<TeamDisplay> teams = progress.GetAvailableTeams( league );
            int max_rank = -1;
            for( int i = 0; i < teams.Count; ++i ) {
                if( teams[i].ranking > max_rank ) {
                    max_rank = teams[i].ranking;
                }
            }
            return max_rank;
        }

        /// <summary>
        /// Credits the current ladder rank only if at least one hot seat was won with a team of
        /// that ranking, otherwise the rank below, never less than 3. At rank 4 with one rank 4 win
        /// the result is 4, and with none it is 3; at rank 3 with no wins 2 is raised to 3.
        /// </summary>
        private int calc_new_league_rank_from_hot_seat() {
            int nbr_completed_ranking_teams = m_hot_seat_rank - 1;
            int my_rank = m_hot_seat_team_count[nbr_completed_ranking_teams] > 0 ? m_hot_seat_rank : m_hot_seat_rank - 1;
            return DORNEMEXMath.iMax( my_rank, MIN_LEAGUE_RANK );
        }

        /// <summary>
        /// With must_be_in_league true only leagues at or below the highest joined one are
        /// recomputed; with false all three are. Each lower league is raised to at least the rank
        /// above it: cup 4 and Xfinity computed as 3 give Xfinity 4. Truck compares against
        /// m_xfinity_rank as it stands, even when Xfinity was not recomputed.
        /// </summary>
        private void update_league_rank( bool must_be_in_league ) {
            if( !must_be_in_league || m_is_in_cup ) {
                m_cup_rank = calc_new_league_rank( LeagueType.CUP );
            }
            if( !must_be_in_league || m_is_in_cup || m_is_in_xfinity ) {
                m_xfinity_rank = DORNEMEXMath.iMax( calc_new_league_rank( LeagueType.XFINITY ), m_cup_rank );
            }
            if( !must_be_in_league || m_is_in_cup || m_is_in_xfinity || m_is_in_truck ) {
                m_truck_rank = DORNEMEXMath.iMax( calc_new_league_rank( LeagueType.TRUCK ), m_xfinity_rank );
            }
        }

        private void post_season_league_rank() {
        }

        /// <summary>
        /// Chooses the league one step above the player's highest joined league once the player
        /// holds MAX_LEAGUE_RANK there. Xfinity only at rank 5 gives a Cup hot seat, and Truck only
        /// at rank 5 gives an Xfinity hot seat. With no team at all the Truck intro hot seat is
        /// chosen. Any other mix ends the hot seat season. Win counts are zeroed in every case.
        /// </summary>
        private void update_hot_seat_season() {
            if( m_is_in_xfinity && !m_is_in_cup && m_xfinity_rank == MAX_LEAGUE_RANK ) {
                m_is_in_hot_seat_season = true;
                m_hot_seat_league = LeagueType.CUP;
                m_hot_seat_rank = MIN_LEAGUE_RANK;
            }
            else if( m_is_in_truck && !m_is_in_xfinity && !m_is_in_cup && m_truck_rank == MAX_LEAGUE_RANK ) {
                m_is_in_hot_seat_season = true;
                m_hot_seat_league = LeagueType.XFINITY;
                m_hot_seat_rank = MIN_LEAGUE_RANK;
            }
            else if( !m_is_in_truck && !m_is_in_xfinity && !m_is_in_cup ) {
                m_is_in_hot_seat_season = true;
                m_hot_seat_league = LeagueType.TRUCK;
                m_hot_seat_rank = MIN_LEAGUE_RANK;
            }
            else {
                m_is_in_hot_seat_season = false;
                m_hot_seat_rank = -1;
            }
            m_hot_seat_team_count = new int[MAX_LEAGUE_RANK];
        }

        private bool is_in_hot_seat_league( LeagueType league ) {
            return m_is_in_hot_seat_season && league == m_hot_seat_league;
        }

        /// <summary>
        /// Returns null for any league other than the three handled.
        /// </summary>
        private Incentive get_incentive_by_league( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_current_cup_incentive;
                case LeagueType.XFINITY:
                    return m_current_xfinity_incentive;
                case LeagueType.TRUCK:
                    return m_current_truck_incentive;
            }
            return null;
        }

        private IncentiveOffer get_incentive_offer_by_league( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_current_cup_incentive_offer;
                case LeagueType.XFINITY:
                    return m_current_xfinity_incentive_offer;
                case LeagueType.TRUCK:
                    return m_current_truck_incentive_offer;
            }
            return null;
        }

        /// <summary>
        /// A joined league returns its stored rank, the hot seat league the player has not joined
        /// returns the ladder-derived rank, and any other league returns -1.
        /// </summary>
        private int get_player_rank_by_league( bool is_in_league, int rank, LeagueType league ) {
            if( is_in_league ) {
                return rank;
            }
            else if( is_in_hot_seat_league( league ) ) {
                return calc_new_league_rank( league );
            }

            return -1;
        }

        private int get_player_rank( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return get_player_rank_by_league( m_is_in_cup, m_cup_rank, league );
                case LeagueType.TRUCK:
                    return get_player_rank_by_league( m_is_in_truck, m_truck_rank, league );
                case LeagueType.XFINITY:
                    return get_player_rank_by_league( m_is_in_xfinity, m_xfinity_rank, league );
                default:
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Saved offers keep no league rank, so it is taken from the player's current rank in the
        /// slot's league; the ranks and flags restored by NotifyLoad must therefore already be in
        /// place.
        /// </summary>
        private IncentiveOffer load_incentive_offer( IncentiveOfferSaveable offer, LeagueType league, IncentiveFactory incentive_factory ) {
            var create_param = new IncentiveOfferCreationParams();
            create_param.incentiveOfferId = offer.id;
            create_param.league = offer.league;
            create_param.leagueRank = get_player_rank( league );
            create_param.standingsPosition = offer.standingsPositionAtCreation;

            return incentive_factory.MakeIncentiveOffer( create_param );
        }

        private bool player_is_in_league( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_is_in_cup;
                case LeagueType.TRUCK:
                    return m_is_in_truck;
                case LeagueType.XFINITY:
                    return m_is_in_xfinity;
            }

            return false;
        }

        /// <summary>
        /// Momentum is frozen during the intro Truck hot seat season. The rank passed to the
        /// calculator is the ladder rank in the hot seat league, the joined league's rank
        /// otherwise, or -1. With a null result momentum keeps its value, and the crossing test
        /// below then yields false, clearing m_just_gained_momentum.
        /// </summary>
        private void update_momentum( PlayerRaceResult pr, LeagueType league ) {
            if( is_intro_season() ) {
                return;
            }

            int last_momentum = m_momentum;
            if( pr != null ) {
                var calc_params = new CalcMomemntumParams();
                calc_params.finishPos = pr.RecentFinishPlace;
                calc_params.league = league;
                calc_params.momentum = m_momentum;
                calc_params.rank = player_is_in_league( league ) ? get_player_rank( league ) : -1;
                // Overrides the rank chosen on the previous line whenever the league is the hot
                // seat league.
                calc_params.rank = is_in_hot_seat_league( league ) ? m_hot_seat_rank : calc_params.rank;
                m_momentum = m_momentum_calculator.CalcMomentum( calc_params );
            }

            bool last_has_momentum = has_momentum( last_momentum );
            bool has_momentum_now = has_momentum( m_momentum );

            // True only on a crossing from below STRONG to STRONG or above; staying above STRONG
            // leaves it false.
            m_just_gained_momentum = !last_has_momentum && has_momentum_now;
        }

        private bool has_momentum( int momentum ) {
            return momentum >= (int)MomentumState.STRONG;
        }

        private void reset_momentum() {
            m_momentum = (int)MomentumState.NOT_STARTED;
        }

        /// <summary>
        /// NotifyStartNewSeason calls this before update_hot_seat_season, so the hot seat league
        /// still refers to the season just ended; a team now held in that league means the player
        /// moved up through it.
        /// </summary>
        private bool is_first_season( LeagueType league ) {
            return is_in_hot_seat_league( league ) && player_is_in_league( league );
        }

        private void update_started_new_league_flags() {
            m_is_first_full_cup_season = is_first_season( LeagueType.CUP );
            m_is_first_full_xfinity_season = is_first_season( LeagueType.XFINITY );
        }

        private TeamDisplay get_joined_team_by_league( LeagueType league ) {
            return get_team_by_league( m_current_teams, league );
        }

        /// <summary>
        /// Returns the first joined team of the league, or null when none matches.
        /// </summary>
        private TeamDisplay get_team_by_league( List<TeamDisplay> teams, LeagueType league ) {
            for( int i = 0; i < teams.Count; ++i ) {
                if( teams[i].league == league ) {
                    return teams[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Other league values are ignored.
        /// </summary>
        private void set_next_season_car( CarAppearanceId next_season_car, LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    m_next_season_car_cup = next_season_car;
                    break;
                case LeagueType.XFINITY:
                    m_next_season_car_xfinity = next_season_car;
                    break;
                case LeagueType.TRUCK:
                    m_next_season_truck = next_season_car;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The intro is the Truck hot seat season that update_hot_seat_season picks when the player
        /// has no team.
        /// </summary>
        private bool is_intro_season() {
            return is_in_hot_seat_league( LeagueType.TRUCK );
        }

        private void setup_for_intro() {
            update_league_rank( true );
        }

        private void init() {
            setup_for_intro();
        }

        /// <summary>
        /// Saved form of a team: only its id and member ids, so LoadExtraData must look the team up
        /// again and filter its roster.
        /// </summary>
        [Serializable]
        private class TeamDisplaySaveable {
            public TeamId id;
            public PersonaId[] memberIds;

            public TeamDisplaySaveable() {
            }

            public TeamDisplaySaveable( TeamDisplay team_display ) {
                id = team_display.id;
                memberIds = new PersonaId[team_display.members.Count];
                for( int i = 0; i < team_display.members.Count; ++i ) {
                    memberIds[i] = team_display.members[i].id;
                }
            }
        }

        [Serializable]
        public class IncentiveGoalSaveable {
            public GoalId goalId;
            public int successes;

            public IncentiveGoalSaveable() {
            }

            public IncentiveGoalSaveable( GoalId goal_id, int _successes ) {
                goalId = goal_id;
                successes = _successes;
            }
        }

        /// <summary>
        /// Saved progress of an accepted incentive; the definition itself is looked up by id on
        /// load.
        /// </summary>
        [Serializable]
        private class IncentiveSaveable {
            public IncentiveId id;
            public IncentiveGoalSaveable[] goals;
            public int payout;
            public int racesCompleted;
            public bool success;

            public IncentiveSaveable() {
            }

            public IncentiveSaveable( IncentiveId _id, List<IncentiveGoal> _goals, int _payout, int races_completed, bool _success ) {
                id = _id;
                payout = _payout;
                racesCompleted = races_completed;
                success = _success;
                goals = new IncentiveGoalSaveable[_goals.Count];
                for( int i = 0; i < goals.Length; ++i ) {
                    goals[i] = new IncentiveGoalSaveable( _goals[i].goal.id, _goals[i].successes );
                }
            }
        }

        /// <summary>
        /// Saved form of a hot seat as ids only; make_hot_seat resolves them again against the team
        /// manager.
        /// </summary>
        [Serializable]
        private class HotSeatSavable {
            public HotSeatId hotSeatId;
            public TeamId teamId;
            public PersonaId driverToReplaceId;

            public HotSeatSavable() {
            }

            public HotSeatSavable( IHotSeat hot_seat ) {
                hotSeatId = hot_seat.id;
                teamId = hot_seat.team.id;
                driverToReplaceId = hot_seat.personaToReplace.id;
            }
        }

        [Serializable]
        private class HotSeatResultSavable {
            public HotSeatSavable hotSeat;
            public bool success;
            public EventId eventId;
            public int finishPos;

            public HotSeatResultSavable() {
            }

            public HotSeatResultSavable( HotSeatSavable hot_seat, bool _success, EventId event_id, int finish_pos ) {
                hotSeat = hot_seat;
                success = _success;
                eventId = event_id;
                finishPos = finish_pos;
            }

            public HotSeatResultSavable( HotSeatResult hot_seat_result ) {
                hotSeat = new HotSeatSavable( hot_seat_result.hotSeat );
                success = hot_seat_result.success;
                eventId = hot_seat_result.eventId;
                finishPos = hot_seat_result.finishPos;
            }
        }

        /// <summary>
        /// Saved offer without a league rank; load_incentive_offer supplies the rank from current
        /// state.
        /// </summary>
        [Serializable]
        private class IncentiveOfferSaveable {
            public IncentiveOfferId id;
            public LeagueType league;
            public int standingsPositionAtCreation;

            public IncentiveOfferSaveable() {
            }

            public IncentiveOfferSaveable( IncentiveOfferId _id, LeagueType _league, int standings_position_at_creation ) {
                id = _id;
                league = _league;
                standingsPositionAtCreation = standings_position_at_creation;
            }
        }

        /// <summary>
        /// The single blob written by GetSaveData and read by both NotifyLoad and LoadExtraData.
        /// </summary>
        [Serializable]
        private class CareerPlayerStateSaveable {
            // team info
            public TeamDisplaySaveable[] currentTeams;
            public TeamDisplaySaveable[] teamsDuringSeason;
            public TeamId[] hotSeatTeams;
            public TeamId[] hotSeatExcludeTeams;
            public int cupRank;
            public int xfinityRank;
            public int truckRank;
            public int hotSeatRank;
            public bool isInCup;
            public bool isInXfinity;
            public bool isInTruck;
            public bool isInHotSeatSeason;
            public bool hotSeatIsActive;
            public HotSeatSavable hotSeat;
            public HotSeatResultSavable[] hotSeatsThisSeason;
            public LeagueType hotSeatLeague;
            public int[] hotSeatTeamCount;

            /// <summary>
            /// Opaque blobs produced by the wallet's and fan tracker's own GetSaveData and handed
            /// back to their NotifyLoad.
            /// </summary>
            public object wallet;
            public object fans;

            // incentives
            public IncentiveSaveable currentCupIncentive;
            public IncentiveSaveable currentXfinityIncentive;
            public IncentiveSaveable currentTruckIncentive;

            public IncentiveOfferSaveable currentCupIncentiveOffer;
            public IncentiveOfferSaveable currentXfinityIncentiveOffer;
            public IncentiveOfferSaveable currentTruckIncentiveOffer;

            // momentum & others
            public int momentum;
            public bool isFirstFullCupSeason;
            public bool isFirstFullXfinitySeason;

            // car appearance id for next season
            public CarAppearanceId NextSeasonCarCup;
            public CarAppearanceId NextSeasonCarXfinity;
            public CarAppearanceId NextSeasonTruck;

            public CareerPlayerStateSaveable() {
            }
        }

        /// <summary>
        /// Chooses this season's hot seat league from the current membership and ranks.
        /// </summary>
        IEnumerator ICareerPlayerStateController.NotifyPrepareSeason() {
            update_hot_seat_season();
            yield break;
        }

        /// <summary>
        /// update_momentum runs even when the player has no result, which clears the just-gained
        /// flag; the time deltas are only overwritten when a player result exists.
        /// </summary>
        void ICareerPlayerStateController.NotifyCommitRaceResults( RaceResultsHandler race_results, LeagueType league ) {
            if( race_results != null ) {
                var player_result = race_results.GetPlayerResult();
                update_momentum( player_result, league );
                if( player_result != null ) {
                    m_recent_pos_up_race_time_delta = player_result.PosUpRaceTimeDelta;
                    m_recent_pos_down_race_time_delta = player_result.PosDownRaceTimeDelta;
                }
            }
        }

        /// <summary>
        /// Clears the flag so JustGainedMomentum describes only the race just finished.
        /// </summary>
        IEnumerator ICareerPlayerStateController.NotifyReadyToRace() {
            m_just_gained_momentum = false;
            yield break;
        }

        /// <summary>
        /// Order matters. Membership is rebuilt first because ranks and flags read it. Ranks and
        /// first-season flags are computed while the old hot seat state and win counts still hold,
        /// so a league reached through last season's hot seat gets its ladder rank. Only then is
        /// the new hot seat season chosen, which also zeroes the counts.
        /// </summary>
        IEnumerator ICareerPlayerStateController.NotifyStartNewSeason() {
            m_teams_during_season.Clear();
            update_league_participation();
            update_league_rank( true );
            update_started_new_league_flags();
            update_hot_seat_season();

            m_hot_seats_this_season.Clear();
            m_hot_seat = null;
            m_hot_seat_teams.Clear();
            m_hot_seat_exclude_teams.Clear();
            m_next_season_car_cup = null;
            m_next_season_car_xfinity = null;
            m_next_season_truck = null;
            reset_momentum();
            yield break;
        }

        /// <summary>
        /// If a hot seat season ends with no hot seat won but at least one attempted, one attempted
        /// team is picked at random (Range excludes its max) and unlocked. The teams are then moved
        /// to the season snapshot and all ranks are recomputed; membership flags keep their values
        /// because update_league_participation is not called here.
        /// </summary>
        void ICareerPlayerStateController.NotifyStartPostSeason() {
            if( m_is_in_hot_seat_season && m_hot_seat_teams.Count == 0 && m_hot_seats_this_season.Count > 0 ) {
                int hot_seat_result_index = UnityEngine.Random.Range( 0, m_hot_seats_this_season.Count );
                m_hot_seat_teams.Add( m_hot_seats_this_season[hot_seat_result_index].hotSeat.team.id );
            }
            m_teams_during_season = new List<TeamDisplay>( m_current_teams );
            reset_momentum();
            m_current_teams.Clear();

            update_league_rank( false );

        }

        List<TeamId> ICareerPlayerStateController.GetHotSeatExcludeTeams() {
            return m_hot_seat_exclude_teams;
        }

        /// <summary>
        /// Restarts the exclusion list from the unlocked teams only, dropping lost attempts.
        /// </summary>
        void ICareerPlayerStateController.ResetHotSeatExcludeTeams() {
            m_hot_seat_exclude_teams.Clear();
            m_hot_seat_exclude_teams.AddRange( m_hot_seat_teams );
        }

        void ICareerPlayerStateController.SetLeagueRank( int rank, LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    m_cup_rank = rank;
                    break;
                case LeagueType.TRUCK:
                    m_truck_rank = rank;
                    break;
                case LeagueType.XFINITY:
                    m_xfinity_rank = rank;
                    break;
                default:
                    break;
            }
        }

        void ICareerPlayerStateController.SetHotSeatRank( int rank ) {
            m_hot_seat_rank = rank;
        }

        int ICareerPlayerStateController.GetHotSeatRank() {
            return m_hot_seat_rank;
        }

        /// <summary>
        /// Requires a scheduled hot seat, which is dereferenced without a check. A win unlocks the
        /// team and counts it under its ranking minus one, so the ranking must be 1 to 5; the
        /// ladder is then checked. Win or lose, the team is excluded and the scheduled and active
        /// hot seat is cleared.
        /// </summary>
        void ICareerPlayerStateController.CompleteHotSeat( bool success, EventId event_id, int finish_pos ) {
            m_hot_seats_this_season.Add( new HotSeatResult( m_hot_seat, success, event_id, finish_pos ) );
            if( success ) {
                m_hot_seat_teams.Add( m_hot_seat.team.id );
                m_hot_seat_team_count[m_hot_seat.team.ranking - 1]++;
                update_hot_seat_rank();
            }
            m_hot_seat_exclude_teams.Add( m_hot_seat.team.id );
            m_hot_seat = null;
            m_hot_seat_is_active = false;
        }

        Incentive ICareerPlayerStateController.GetIncentive( LeagueType league ) {
            return get_incentive_by_league( league );
        }

        IncentiveOffer ICareerPlayerStateController.GetIncentiveOffer( LeagueType league ) {
            return get_incentive_offer_by_league( league );
        }

        void ICareerPlayerStateController.SetIncentiveOffer( IncentiveOffer incentive_offer, LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    m_current_cup_incentive_offer = incentive_offer;
                    break;
                case LeagueType.XFINITY:
                    m_current_xfinity_incentive_offer = incentive_offer;
                    break;
                case LeagueType.TRUCK:
                    m_current_truck_incentive_offer = incentive_offer;
                    break;
            }
        }

        /// <summary>
        /// Clears the league's offer and incentive together, but only once the incentive reports
        /// complete; otherwise nothing changes.
        /// </summary>
        void ICareerPlayerStateController.CompleteIncentive( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    if( m_current_cup_incentive != null && m_current_cup_incentive.complete ) {
                        m_current_cup_incentive_offer = null;
                        m_current_cup_incentive = null;
                    }
                    break;
                case LeagueType.XFINITY:
                    if( m_current_xfinity_incentive != null && m_current_xfinity_incentive.complete ) {
                        m_current_xfinity_incentive_offer = null;
                        m_current_xfinity_incentive = null;
                    }
                    break;
                case LeagueType.TRUCK:
                    if( m_current_truck_incentive != null && m_current_truck_incentive.complete ) {
                        m_current_truck_incentive_offer = null;
                        m_current_truck_incentive = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the stored rank directly, without the hot seat derivation that GetPlayerRank
        /// applies.
        /// </summary>
        int ICareerPlayerStateController.GetLeagueRank( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_cup_rank;
                case LeagueType.TRUCK:
                    return m_truck_rank;
                case LeagueType.XFINITY:
                    return m_xfinity_rank;
            }
            return -1;
        }

        void ICareerPlayerStateController.SetScheduledHotSeat( IHotSeat hot_seat ) {
            m_hot_seat = hot_seat;
        }

        bool ICareerPlayerStateController.HasHotSeat() {
            return m_hot_seat != null;
        }

        HotSeatDisplay ICareerPlayerStateController.GetScheduledHotSeat() {
            return m_hot_seat != null ? new HotSeatDisplay( m_hot_seat ) : null;
        }

        void ICareerPlayerStateController.ActivateHotSeat() {
            m_hot_seat_is_active = true;
        }

        List<TeamId> ICareerPlayerStateController.GetUnlockedHotSeatTeamIds() {
            return m_hot_seat_teams;
        }

        /// <summary>
        /// Overwrites the team's ranking with the player's rank in that league: the ladder rank for
        /// the hot seat league, or -1 if the league is neither joined nor the hot seat league.
        /// Membership flags are not refreshed until NotifyStartNewSeason.
        /// </summary>
        void ICareerPlayerStateController.JoinTeam( TeamDisplay team, CarAppearanceId next_season_car ) {
            team.ranking = get_player_rank( team.league );
            m_current_teams.Add( team );
            set_next_season_car( next_season_car, team.league );
        }

        /// <summary>
        /// The id must be in the joined list: FindIndex returns -1 otherwise, and RemoveAt(-1)
        /// throws.
        /// </summary>
        void ICareerPlayerStateController.LeaveTeam( TeamId team_id ) {
            m_current_teams.RemoveAt( m_current_teams.FindIndex( t => t.id == team_id ) );
        }

        bool ICareerPlayerStateController.IsIntroSeason() {
            return is_intro_season();
        }

        /// <summary>
        /// Once total earnings reach 25,000,000, every later call notifies the award again.
        /// </summary>
        void ICareerPlayerStateController.AddMoney( int money ) {
            m_wallet.AddMoney( money );
            if( m_wallet.GetTotalEarnings() >= 25000000 ) {
                AwardManager.NotifyAwardCompleted(AwardType.EARN_TWENTY_FIVE_MILLION_DOLLARS);
            }

        }

        void ICareerPlayerStateController.RemoveMoney( int money ) {
            m_wallet.RemoveMoney( money );
        }

        void ICareerPlayerStateController.AddFans( int fans ) {
            m_fan_tracker.AddFans( fans );
        }

        /// <summary>
        /// Rebuilds the object-backed state from the saved blob and returns false if it cannot be
        /// prepared. For each team the roster is walked backwards, so RemoveAt does not skip the
        /// member after a removed one. Members absent from the saved ids are dropped, the ranking
        /// is set from the restored rank and the career persona is appended. Joined teams are
        /// appended to m_current_teams without clearing it first.
        /// </summary>
        bool ICareerPlayerStateController.LoadExtraData( CPS_ExtraDataParams p ) {
            CareerPlayerStateSaveable data;
            if( !GameStateSaveableUtils.PrepareDataForLoad( p.data, out data ) ) {
                return false;
            }

            for( int i = 0; i < data.currentTeams.Length; ++i ) {
                ITeamInfo team = p.team_manager.FindTeamById( data.currentTeams[i].id );
                TeamDisplay display = new TeamDisplay( team );
                for( int j = display.members.Count - 1; j >= 0; --j ) {
                    int member_index = Array.IndexOf( data.currentTeams[i].memberIds, display.members[j].id );
                    if( member_index < 0 ) {
                        display.members.RemoveAt( j );
                    }
                }

                switch( display.league ) {
                    case LeagueType.CUP:
                        display.ranking = m_cup_rank;
                        break;
                    case LeagueType.TRUCK:
                        display.ranking = m_truck_rank;
                        break;
                    case LeagueType.XFINITY:
                        display.ranking = m_xfinity_rank;
                        break;
                    default:
                        break;
                }
                
                display.members.Add( GSProxy.gameState.GetGameDataProvider().personaList.GetById( PersonaId.CAREER_PERSONA_ID ) );
                m_current_teams.Add( display );
            }

            m_teams_during_season.Clear();
            for( int i = 0; i < data.teamsDuringSeason.Length; ++i ) {
                ITeamInfo team = p.team_manager.FindTeamById( data.teamsDuringSeason[i].id );
                TeamDisplay display = new TeamDisplay( team );
                for( int j = display.members.Count - 1; j >= 0; --j ) {
                    if( Array.IndexOf( data.teamsDuringSeason[i].memberIds, display.members[j].id ) < 0 ) {
                        display.members.RemoveAt( j );
                    }
                }
                // Same rank selection as the switch above, through the interface getter.
                display.ranking = ( (ICareerPlayerStateController)this ).GetLeagueRank( display.league );
                display.members.Add( GSProxy.gameState.GetGameDataProvider().personaList.GetById( PersonaId.CAREER_PERSONA_ID ) );
                m_teams_during_season.Add( display );
            }

            // Both the scheduled hot seat and past results are resolved in the saved hot seat
            // league.
            if( data.hotSeat != null ) {
                m_hot_seat = make_hot_seat( p.hot_seat_scheduler, p.team_manager, data.hotSeat, data.hotSeatLeague );
            }

            m_hot_seats_this_season.Clear();
            for( int i = 0; i < data.hotSeatsThisSeason.Length; ++i ) {
                HotSeatResultSavable hot_seat_result = data.hotSeatsThisSeason[i];
                IHotSeat hot_seat = make_hot_seat( p.hot_seat_scheduler, p.team_manager, hot_seat_result.hotSeat, data.hotSeatLeague );
                HotSeatResult result = new HotSeatResult( hot_seat, hot_seat_result.success, hot_seat_result.eventId, hot_seat_result.finishPos );
                m_hot_seats_this_season.Add( result );
            }

            // Incentives combine their definition from the incentive list with the saved payout,
            // progress, success and goals.
            if( data.currentCupIncentive != null ) {
                IncentiveSaveable incentive = data.currentCupIncentive;
                IIncentiveInfo incentive_info = p.incentive_list.GetById( incentive.id );
                m_current_cup_incentive = new Incentive( incentive_info, incentive.payout, incentive.racesCompleted, incentive.success, incentive.goals );
            }

            if( data.currentXfinityIncentive != null ) {
                IncentiveSaveable incentive = data.currentXfinityIncentive;
                IIncentiveInfo incentive_info = p.incentive_list.GetById( incentive.id );
                m_current_xfinity_incentive = new Incentive( incentive_info, incentive.payout, incentive.racesCompleted, incentive.success, incentive.goals );
            }

            if( data.currentTruckIncentive != null ) {
                IncentiveSaveable incentive = data.currentTruckIncentive;
                IIncentiveInfo incentive_info = p.incentive_list.GetById( incentive.id );
                m_current_truck_incentive = new Incentive( incentive_info, incentive.payout, incentive.racesCompleted, incentive.success, incentive.goals );
            }

            // Offers are rebuilt through the factory with the player's current rank for the
            // league.
            if( data.currentCupIncentiveOffer != null ) {
                m_current_cup_incentive_offer = load_incentive_offer( data.currentCupIncentiveOffer, LeagueType.CUP, p.incentive_factory );
            }

            if( data.currentXfinityIncentiveOffer != null ) {
                m_current_xfinity_incentive_offer = load_incentive_offer( data.currentXfinityIncentiveOffer, LeagueType.XFINITY, p.incentive_factory );
            }

            if( data.currentTruckIncentiveOffer != null ) {
                m_current_truck_incentive_offer = load_incentive_offer( data.currentTruckIncentiveOffer, LeagueType.TRUCK, p.incentive_factory );
            }

            return true;
        }

        CarAppearanceId ICareerPlayerStateController.GetNextSeasonCar( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_next_season_car_cup;
                case LeagueType.XFINITY:
                    return m_next_season_car_xfinity;
                case LeagueType.TRUCK:
                    return m_next_season_truck;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Comes from the current season progress, not from any stored field.
        /// </summary>
        CarAppearanceId ICareerPlayerState.GetNextEventAppearance() {
            return GSProxy.gameState.GetSeasonProgress().GetPlayerCarAppearanceId();
        }

        Sprite ICareerPlayerState.GetPlayerPic() {
            return null;
        }

        /// <summary>
        /// True for a hot seat season in any league; GetHotSeatLeague says which.
        /// </summary>
        bool ICareerPlayerState.PlayerIsInHotSeatLeague() {
            return m_is_in_hot_seat_season;
        }

        LeagueType ICareerPlayerState.GetHotSeatLeague() {
            return m_hot_seat_league;
        }

        bool ICareerPlayerState.PlayerIsInLeague( LeagueType league ) {
            return player_is_in_league( league );
        }

        int ICareerPlayerState.GetPlayerRank( LeagueType league ) {
            return get_player_rank( league );
        }

        /// <summary>
        /// Truck has no first full season flag, so it always returns false.
        /// </summary>
        bool ICareerPlayerState.IsFirstFullSeason( LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    return m_is_first_full_cup_season;
                case LeagueType.XFINITY:
                    return m_is_first_full_xfinity_season;
                default:
                    return false;
            }
        }

        int ICareerPlayerState.GetMoney() {
            return m_wallet.GetTotalEarnings();
        }

        int ICareerPlayerState.GetFans() {
            return m_fan_tracker.GetFanCount();
        }

        bool ICareerPlayerState.HasMomentum() {
            return has_momentum( m_momentum );
        }

        /// <summary>
        /// Also requires the career progress to be in the POST_EVENT state, so the flag is only
        /// shown after an event.
        /// </summary>
        bool ICareerPlayerState.JustGainedMomentum() {
            bool is_valid_progress_state = GSProxy.gameState.GetCareerProgress().GetCurrentState() == VALID_JUST_GAINED_MOMENTUM_STATE;
            return is_valid_progress_state && m_just_gained_momentum;
        }

        /// <summary>
        /// Returns the live list, so callers see and can change the joined teams directly.
        /// </summary>
        List<TeamDisplay> ICareerPlayerState.GetJoinedTeams() {
            return m_current_teams;
        }

        TeamDisplay ICareerPlayerState.GetJoinedTeamByLeague( LeagueType league ) {
            return get_joined_team_by_league( league );
        }

        TeamDisplay ICareerPlayerState.GetJoinedTeamByLeagueInRecentSeason( LeagueType league ) {
            return get_team_by_league( m_teams_during_season, league );
        }

        /// <summary>
        /// The result comes solely from the league's season progress.
        /// </summary>
        CarAppearanceId ICareerPlayerState.GetPlayerTeamAppearance( LeagueType league_type ) {
            bool is_in_current_season = player_is_in_league( league_type );
            bool is_in_current_hot_seat_season = m_is_in_hot_seat_season && m_hot_seat_league == league_type;
            return GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague( league_type ).GetPlayerCarAppearanceId();
        }

        IncentiveDisplay ICareerPlayerState.GetCurrentIncentive( LeagueType league ) {
            Incentive incentive = get_incentive_by_league( league );
            return incentive != null ? new IncentiveDisplay( incentive ) : null;
        }

        /// <summary>
        /// Requires an offer to exist for the league; the incentive becomes whatever FindIncentive
        /// returns, and the offer stays until CompleteIncentive.
        /// </summary>
        void ICareerPlayerState.AcceptIncentiveContract( IncentiveId incentive_id, LeagueType league ) {
            switch( league ) {
                case LeagueType.CUP:
                    m_current_cup_incentive = m_current_cup_incentive_offer.FindIncentive( incentive_id );
                    break;
                case LeagueType.TRUCK:
                    m_current_truck_incentive = m_current_truck_incentive_offer.FindIncentive( incentive_id );
                    break;
                case LeagueType.XFINITY:
                    m_current_xfinity_incentive = m_current_xfinity_incentive_offer.FindIncentive( incentive_id );
                    break;
            }
        }

        HotSeatDisplay ICareerPlayerState.GetActiveHotSeat() {
            HotSeatDisplay hot_seat_display = null;
            if( m_hot_seat_is_active ) {
                hot_seat_display = new HotSeatDisplay( m_hot_seat );
            }

            return hot_seat_display;
        }

        /// <summary>
        /// -1 until a race result with a player entry has been committed.
        /// </summary>
        float ICareerPlayerState.GetRecentPosUpRaceTimeDelta() {
            return m_recent_pos_up_race_time_delta;
        }

        float ICareerPlayerState.GetRecentPosDownRaceTimeDelta() {
            return m_recent_pos_down_race_time_delta;
        }

        #region IGameState
        /// <summary>
        /// Teams are reduced to ids and hot seats to saved forms. The recent race time deltas and
        /// the just-gained flag are not written. The win count array is stored as the same array
        /// instance.
        /// </summary>
        public object GetSaveData() {
            var obj = new CareerPlayerStateSaveable();
            obj.currentTeams = make_team_display_saveable_list( m_current_teams ).ToArray();
            obj.teamsDuringSeason = make_team_display_saveable_list( m_teams_during_season ).ToArray();
            obj.hotSeatTeams = m_hot_seat_teams.ToArray();
            obj.hotSeatExcludeTeams = m_hot_seat_exclude_teams.ToArray();
            obj.cupRank = m_cup_rank;
            obj.xfinityRank = m_xfinity_rank;
            obj.truckRank = m_truck_rank;
            obj.hotSeatRank = m_hot_seat_rank;
            obj.isInCup = m_is_in_cup;
            obj.isInXfinity = m_is_in_xfinity;
            obj.isInTruck = m_is_in_truck;
            obj.isInHotSeatSeason = m_is_in_hot_seat_season;
            obj.hotSeatLeague = m_hot_seat_league;
            obj.hotSeatIsActive = m_hot_seat_is_active;
            obj.hotSeatTeamCount = m_hot_seat_team_count;

            obj.wallet = m_wallet.GetSaveData();
            obj.fans = m_fan_tracker.GetSaveData();

            obj.momentum = m_momentum;
            obj.isFirstFullCupSeason = m_is_first_full_cup_season;
            obj.isFirstFullXfinitySeason = m_is_first_full_xfinity_season;

            obj.NextSeasonCarCup = m_next_season_car_cup;
            obj.NextSeasonCarXfinity = m_next_season_car_xfinity;
            obj.NextSeasonTruck = m_next_season_truck;

            if( m_current_cup_incentive != null ) {
                obj.currentCupIncentive = new IncentiveSaveable( m_current_cup_incentive.id, m_current_cup_incentive.goals,
                m_current_cup_incentive.payout, m_current_cup_incentive.racesCompleted, m_current_cup_incentive.success );
            }

            if( m_current_xfinity_incentive != null ) {
                obj.currentXfinityIncentive = new IncentiveSaveable( m_current_xfinity_incentive.id, m_current_xfinity_incentive.goals,
                m_current_xfinity_incentive.payout, m_current_xfinity_incentive.racesCompleted, m_current_xfinity_incentive.success );
            }

            if( m_current_truck_incentive != null ) {
                obj.currentTruckIncentive = new IncentiveSaveable( m_current_truck_incentive.id, m_current_truck_incentive.goals,
                m_current_truck_incentive.payout, m_current_truck_incentive.racesCompleted, m_current_truck_incentive.success );
            }

            if( m_current_cup_incentive_offer != null ) {
                IncentiveOffer offer = m_current_cup_incentive_offer;
                obj.currentCupIncentiveOffer = new IncentiveOfferSaveable( offer.id, offer.league, offer.standingsPositionAtCreation );
            }

            if( m_current_xfinity_incentive_offer != null ) {
                IncentiveOffer offer = m_current_xfinity_incentive_offer;
                obj.currentXfinityIncentiveOffer = new IncentiveOfferSaveable( offer.id, offer.league, offer.standingsPositionAtCreation );
            }

            if( m_current_truck_incentive_offer != null ) {
                IncentiveOffer offer = m_current_truck_incentive_offer;
                obj.currentTruckIncentiveOffer = new IncentiveOfferSaveable( offer.id, offer.league, offer.standingsPositionAtCreation );
            }

            obj.hotSeat = m_hot_seat != null ? new HotSeatSavable( m_hot_seat ) : null;
            obj.hotSeatsThisSeason = new HotSeatResultSavable[m_hot_seats_this_season.Count];
            for( int i = 0; i < m_hot_seats_this_season.Count; ++i ) {
                obj.hotSeatsThisSeason[i] = new HotSeatResultSavable( m_hot_seats_this_season[i] );
            }

            return obj;
        }

        /// <summary>
        /// Restores the fields held directly in the blob; teams, hot seats and incentives are left
        /// to LoadExtraData. A false return from the wallet or fan tracker stops the load before
        /// any field below is assigned, though the wallet may already have loaded.
        /// </summary>
        public bool NotifyLoad( object data ) {
            CareerPlayerStateSaveable obj;
            if( !GameStateSaveableUtils.PrepareDataForLoad( data, out obj ) ) {
                return false;
            }

            if( !m_wallet.NotifyLoad( obj.wallet ) ) {
                return false;
            }

            if( !m_fan_tracker.NotifyLoad( obj.fans ) ) {
                return false;
            }

            // New lists are built from the saved arrays rather than sharing them.
            m_hot_seat_teams = new List<TeamId>( obj.hotSeatTeams );
            m_hot_seat_exclude_teams = new List<TeamId>( obj.hotSeatExcludeTeams );
            m_cup_rank = obj.cupRank;
            m_xfinity_rank = obj.xfinityRank;
            m_truck_rank = obj.truckRank;
            m_hot_seat_rank = obj.hotSeatRank;
            m_is_in_cup = obj.isInCup;
            m_is_in_xfinity = obj.isInXfinity;
            m_is_in_truck = obj.isInTruck;
            m_is_in_hot_seat_season = obj.isInHotSeatSeason;
            m_hot_seat_league = obj.hotSeatLeague;
            m_hot_seat_is_active = obj.hotSeatIsActive;
            m_hot_seat_team_count = obj.hotSeatTeamCount;

            m_momentum = obj.momentum;
            m_is_first_full_cup_season = obj.isFirstFullCupSeason;
            m_is_first_full_xfinity_season = obj.isFirstFullXfinitySeason;

            m_next_season_car_cup = obj.NextSeasonCarCup;
            m_next_season_car_xfinity = obj.NextSeasonCarXfinity;
            m_next_season_truck = obj.NextSeasonTruck;

            return true;
        }
        #endregion
    }
}
