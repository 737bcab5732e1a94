/*
 * Keeps one persistent singleton that owns a state object for each game mode and swaps which one
 * is current, so callers read gameState without checking the mode. Start builds the player, null,
 * quick race, championship, challenge and multiplayer states and registers the object with
 * MemCardSystem; the career state is created lazily when career mode is selected, when career data
 * is loaded, or when career data is reset. After a race, UpdateRaceCompleteData updates the
 * player's track record and badge count, then recomputes the license from track ratings and speed
 * points. Speed point crossings are measured from the baseline last stored by
 * ClearCacheWinsAtCurrentTrack, which is zero before any call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DORNEMEX.Types;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.GameState
{
    public class GSProxy : MonoPersistentSingleton<GSProxy>, IMemCardSavable
    {
        /// <summary>
        /// Version number passed to MemCardSystem.RegisterSavable together with this object.
        /// </summary>
        private const int MEMCARD_VERSION = 29;

        /// <summary>
        /// Picks which state object SetCurrentGameMode installs; INVALID is the starting value and
        /// maps to the null state, as MAIN_MENU does.
        /// </summary>
        public enum GameMode
        {
            MAIN_MENU,
            QUICK_RACE,
            CHALLENGES,
            CHAMPIONSHIP,
            MULTIPLAYER,
            CAREER,
            INVALID,
        };
        private GameMode m_current_game_mode = GameMode.INVALID;
        /// <summary>
        /// Set at the end of Start; OnLeagueChanged does nothing until then.
        /// </summary>
        private bool m_has_initialized = false;
        private bool m_season_home_page_back_from_race = false;    // kinda hacky but works

        /// <summary>
        /// Holds Clone() of player 0's record at a track in the current league, stored by
        /// CachePlayerRacesAtTrack; set back to null by ClearCacheWinsAtCurrentTrack.
        /// </summary>
        private TrackRecord m_track_record_cache = null;

        private PlayerState m_player_state = null;
        private CareerState m_career_state = null;
        private QuickRaceState m_quick_race_state = null;
        private ChallengeState m_challenge_state = null;
        private MultiplayerGameState m_multiplayer_state = null;
        private NullGameState m_null_state = null;
        private ChampionshipStateProvider m_championship_provider = null;

        [SerializeField]
        private Persona defaultPersona = null;
        [SerializeField]
        private EventInfo defaultEvent = null;
        private HistoricSeasonsAddendum m_historic_seasons_addendum = null;
        private bool m_force_ai_driving = false;

        /// <summary>
        /// Win counts for successive win badges; update_player_badge_count moves win_badge_count
        /// past each entry the track's wins reach, so the count runs from 0 to 5.
        /// </summary>
        private int[] m_badge_win_thresholds = new int[]{5, 10, 25, 50, 100};
        public const TrackSettingsConfig.RaceLengthType MULTIPLAYER_RACE_LENGTH_DEFAULT = TrackSettingsConfig.RaceLengthType.PERCENT_2;
        public const TrackSettingsConfig.WearFactorType MULTIPLAYER_TIRE_WEAR_DEFAULT = TrackSettingsConfig.WearFactorType.WEAR_1X;

        [SerializeField]
        private License m_license;
        /// <summary>
        /// Speed point baseline stored by ClearCacheWinsAtCurrentTrack;
        /// WasSpeedPointThresholdCrossed and the final cap in DeterminePlayerLicense compare
        /// against it.
        /// </summary>
        private int m_last_speed_points = 0;
        /// <summary>
        /// Indexed by license level: IsTrackUnlocked reads the entry at a track's required license,
        /// and DeterminePlayerLicense reads entries 1 and 2.
        /// </summary>
        private readonly int[] UNLOCK_SPEED_POINTS_REQUIRED = new int[3] // 2nd and 3rd require both speed points and license
        {
           0,       // none
           7500,    // pro
           20000    // sportsman
        };

        // initial state
        private IGameState m_game_state = null;

        public GSProxy()
        {
        }

        /// <summary>
        /// Zeroes the pending license change on the serialized License before the state objects are
        /// built.
        /// </summary>
        private void set_defaults()
        {
            GSProxy.Instance.m_license.licenseChange = 0;
        }
        
        /// <summary>
        /// The state objects are created before registering with MemCardSystem, since GetSaveData
        /// and NotifyLoad use the championship and quick race states without null checks; the null
        /// state becomes current until SetCurrentGameMode runs.
        /// </summary>
        protected void Start()
        {
            set_defaults();

            m_player_state = new PlayerState();
            m_null_state = new NullGameState();
            m_game_state = m_null_state;
            m_quick_race_state = new QuickRaceState(1);
            m_championship_provider = new ChampionshipStateProvider();
            m_challenge_state = new ChallengeState();
            m_multiplayer_state = new MultiplayerGameState();

            MemCardSystem.RegisterSavable("GSProxy", MEMCARD_VERSION, 0, this);

            m_historic_seasons_addendum = new HistoricSeasonsAddendum();

            // IsInited and OnLeagueChanged read this flag.
            m_has_initialized = true;
        }

        public static bool IsInited()
        {
            return GSProxy.Instance.m_has_initialized;
        }

        /// <summary>
        /// Forwards a league change to the null, championship, quick race and multiplayer states;
        /// the career and challenge states are not notified here.
        /// </summary>
        public static void OnLeagueChanged()
        {
            if (GSProxy.isInstantiated == false || GSProxy.Instance.m_has_initialized == false)
                return;
            GSProxy.Instance.m_null_state.OnLeagueChanged();
            IGameState current_state = GSProxy.Instance.m_championship_provider;
            {
                current_state.OnLeagueChanged();
            }
            GSProxy.Instance.m_quick_race_state.OnLeagueChanged();
            GSProxy.Instance.m_multiplayer_state.OnLeagueChanged();
        }

        /// <summary>
        /// Iterator method, so none of this runs until it is iterated, for example as a coroutine;
        /// it replaces the career state with a fresh one and makes it current, clears viewed tweets
        /// and the historic season data, then yields on MemCardSystem.Save.
        /// </summary>
        public static System.Collections.IEnumerator ResetCareerData()
        {
            GSProxy.Instance.m_career_state = new CareerState();
            GSProxy.Instance.m_game_state = GSProxy.Instance.m_career_state.gameState;

            GSProxy.Instance.m_player_state.ClearViewedTweets();
            // The reset is called through the IMemCardSavable interface.
            IMemCardSavable addendum = GSProxy.Instance.m_historic_seasons_addendum;
            addendum.ResetSaveData();

            yield return MemCardSystem.Save();
        }

        /// <summary>
        /// True for championship and career, the two modes that run a season.
        /// </summary>
        public static bool IsSeasonMode()
        {
            return (GSProxy.Instance.m_current_game_mode == GameMode.CHAMPIONSHIP || GSProxy.Instance.m_current_game_mode == GameMode.CAREER);
        }

        public static bool IsCareerMode()
        {
            return GSProxy.Instance.m_current_game_mode == GameMode.CAREER;
        }

        public static IGameState gameState
        {
            get { return GSProxy.Instance.m_game_state; }
        }

        //computer logic temporarily to make track unlock schedule work
        public static bool IsTrackUnlocked(TrackId track_id)
        {
            // A track is open when the player's license meets its required license, or else when
            // speed points reach the table entry for that license; e.g. required license 2,
            // license 1 and 20000 speed points passes on the second check.
            ITrackInfo track_info = gameState.GetGameDataProvider().trackList.GetById(track_id);

            if (GSProxy.Instance.m_player_state.GetPlayerLicense() >= track_info.requiredLicense)
                return true;

            if (GSProxy.Instance.m_player_state.GetPlayerSpeedPoints() < GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[track_info.requiredLicense])
                return false;

            return true;
        }

        /// <summary>
        /// Applies one race result to player 0's record at that track in the current league: races,
        /// wins, top tens and rating, then badge count, then the license is recomputed and stored,
        /// with SetPlayerLicenseLevel recording the difference in licenseChange.
        /// </summary>
        public static void UpdateRaceCompleteData(RaceResultsHandler raceReturn)
        {
            TrackId track_id = raceReturn.TrackId;
            LeagueType league_type = get_current_league();
            PlayerRaceResult player_result = raceReturn.GetPlayerResult();

            TrackRecord track_record = playerState.GetTrackRecord(league_type, track_id, 0);

            track_record.races += player_result.GetRacesIncrease();
            track_record.wins += player_result.GetWinsIncrease();
            track_record.top_tens += player_result.GetWinsIncrease();
            
            // Places count from 0, the win: a finish from 2nd to 10th adds one more to top_tens,
            // and a win counts through the wins increase above.
            if (player_result.RecentFinishPlace > 0 && player_result.RecentFinishPlace < 10)
            {
                track_record.top_tens += 1;
            }
            
            // The rating is replaced by this race's rating, not accumulated.
            track_record.rating = player_result.TrackRating;
            
            GSProxy.Instance.update_player_badge_count(league_type, raceReturn.TrackId, 0);
            
            // Runs after the record is updated so DeterminePlayerLicense sees the new rating.
            int newLicense = DeterminePlayerLicense();
            
            SetPlayerLicenseLevel(newLicense);
        }

        private static LeagueType get_current_league()
        {
            return LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
        }

        public static IPersona GetDefaultPersona()
        {
            return GSProxy.Instance.defaultPersona;
        }

        public static IPreferredDriverSaveData GetPreferredDriverSaveData()
        {
            return GSProxy.Instance.m_player_state;
        }

        /// <summary>
        /// Records the mode and points gameState at the matching state object; a career state
        /// created here is kept for later switches, and INVALID or any other value falls back to
        /// the null state.
        /// </summary>
        public static void SetCurrentGameMode(GameMode game_mode)
        {
            GSProxy.Instance.m_current_game_mode = game_mode;

            switch (game_mode)
            {
                case GameMode.QUICK_RACE:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_quick_race_state.gameState;
                    return;
                case GameMode.CHAMPIONSHIP:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_championship_provider;
                    return;
                case GameMode.CAREER:
                    if (GSProxy.Instance.m_career_state == null)
                    {
                        GSProxy.Instance.m_career_state = new CareerState();
                    }
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_career_state.gameState;
                    return;
                case GameMode.MAIN_MENU:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_null_state;
                    return;
                case GameMode.CHALLENGES:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_challenge_state.gameState;
                    return;
                case GameMode.MULTIPLAYER:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_multiplayer_state;
                    return;
                default:
                    GSProxy.Instance.m_game_state = GSProxy.Instance.m_null_state;
                    return;
            }
        }

        /// <summary>
        /// Replaces the championship and challenge states and drops the career state; the quick
        /// race, multiplayer and player states are kept, and m_game_state is not changed here.
        /// </summary>
        public void ResetSaveData()
        {
            // in flow it would be a check if you start a new career
            m_championship_provider = new ChampionshipStateProvider();
            m_career_state = null;
            m_challenge_state = new ChallengeState();
        }
        
        /// <summary>
        /// Container returned by GetSaveData; each field holds whatever the matching sub-state
        /// returns, with career and challenge left null when those states are absent.
        /// </summary>
        [Serializable]
        private class GSProxySaveable
        {
            public object championshipStateProviderSaveData = null;
            public object careerStateSaveData = null;
            public object challengeState = null;
            public object quickRaceState;
        }

        /// <summary>
        /// Championship and quick race data are always written; career and challenge data only when
        /// those objects exist.
        /// </summary>
        public object GetSaveData()
        {
            GSProxySaveable save = new GSProxySaveable();

            save.championshipStateProviderSaveData = m_championship_provider.GetSaveData();
            if (m_career_state != null)
            {
                save.careerStateSaveData = m_career_state.GetSaveData();
            }
            if (m_challenge_state != null)
            {
                save.challengeState = m_challenge_state.GetSaveData();
            }
            save.quickRaceState = m_quick_race_state.GetSaveData();

            return save;
        }
        
        /// <summary>
        /// Rejects null or any object that is not a GSProxySaveable, then loads the sub-states in
        /// order and returns false at the first failure, leaving states loaded before it in place;
        /// null career or challenge data leaves those objects as they are, while non-null data
        /// creates them if needed.
        /// </summary>
        public bool NotifyLoad(object data)
        {
            if (data == null)
            {
                return false;
            }
            
            GSProxySaveable save = null;
            if (data is GSProxySaveable == true)
            {
                save = (GSProxySaveable) data;
            }
            else
            {
                return false;
            }
            
            if (m_championship_provider.NotifyLoad(save.championshipStateProviderSaveData) == false)
            {
                return false;
            }
            if (save.careerStateSaveData != null)
            {
                if (m_career_state == null)
                {
                    m_career_state = new CareerState();
                }
                if (m_career_state.NotifyLoad(save.careerStateSaveData) == false)
                {
                    return false;
                }
            }
            if (save.challengeState != null)
            {
                if (m_challenge_state == null)
                {
                    m_challenge_state = new ChallengeState();
                }
                if (m_challenge_state.NotifyLoad(save.challengeState) == false)
                {
                    return false;
                }
            }
            if (m_quick_race_state.NotifyLoad(save.quickRaceState) == false)
            {
                return false;
            }
            
            // After a successful load the league-dependent states are refreshed, as
            // OnLeagueChanged does for a league switch.
            OnLeagueChanged();
            
            return true;
        }

        /// <summary>
        /// Null unless CachePlayerRacesAtTrack has run since the last ClearCacheWinsAtCurrentTrack.
        /// </summary>
        public static TrackRecord GetCachedTrackRecord()
        {
            return GSProxy.Instance.m_track_record_cache;
        }

        /// <summary>
        /// Drops the cached record, zeroes licenseChange and stores the current speed points as the
        /// baseline for the next threshold check.
        /// </summary>
        public static void ClearCacheWinsAtCurrentTrack()
        {
            GSProxy.Instance.m_track_record_cache = null;
            GSProxy.Instance.m_license.licenseChange = 0;
            GSProxy.Instance.m_last_speed_points = GSProxy.playerState.GetPlayerSpeedPoints();
        }

        public static void CachePlayerRacesAtTrack(TrackId track_id)
        {
            LeagueType league_type = get_current_league();
            GSProxy.Instance.m_track_record_cache = GSProxy.Instance.m_player_state.GetTrackRecord(league_type, track_id, 0).Clone();
        }

        /// <summary>
        /// licenseChange is taken from the old license before the new one is stored, e.g. going
        /// from 1 to 2 gives 1 and setting the same level gives 0.
        /// </summary>
        public static void SetPlayerLicenseLevel(int level)
        {
            GSProxy.Instance.m_license.licenseChange = level - GSProxy.playerState.GetPlayerLicense();
            GSProxy.Instance.m_player_state.SetPlayerLicense(level);
        }

        /// <summary>
        /// Filters the current game state's track list through IsTrackUnlocked, keeping list order.
        /// </summary>
        private static List<ITrackInfo> get_unlocked_track_infos()
        {
            List<ITrackInfo> unlocked_tracks = new List<ITrackInfo>();

            ITrackList track_list = GSProxy.Instance.m_game_state.GetGameDataProvider().trackList;
            for (int track_index = 0; track_index < track_list.Count; track_index++)
            {
                if (IsTrackUnlocked(track_list[track_index].id) == true)
                {
                    unlocked_tracks.Add(track_list[track_index]);
                }
            }

            return unlocked_tracks;
        }

        private static int license_determine_highest_goal_earned(int rating)
        {
            return GSProxy.Instance.m_license.DetermineHighestGoalEarned(rating);
        }

        /// <summary>
        /// Works out the license the player has earned: the highest level, lowered to the smallest
        /// goal earned on the counted tracks, raised back to at least the current license, then
        /// capped by the speed point baseline.
        /// </summary>
        public static int DeterminePlayerLicense()
        {
            License lic = GSProxy.Instance.m_license;

            // With no counted tracks ret stays at the highest level until the two clamps below.
            int ret = lic.GetHighestLevel();

            int current_license_level = playerState.GetPlayerLicense();

            if (current_license_level == lic.GetHighestLevel())
                return current_license_level;

            List<ITrackInfo> unlocked_tracks = get_unlocked_track_infos();

            int speed_threshold = 0;
            // Only on a fresh crossing: 20000 or more counts tracks requiring up to max(1,
            // current) license, and 7500 or more counts tracks up to the current license; e.g.
            // current 0 with 21000 counts tracks requiring 0 or 1, while below 7500
            // speed_threshold stays 0.
            if (WasSpeedPointThresholdCrossed() == true)
            {
                if (GSProxy.Instance.m_player_state.GetPlayerSpeedPoints() >= GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[2])
                    speed_threshold = Math.Max(1, current_license_level);
                else if (GSProxy.Instance.m_player_state.GetPlayerSpeedPoints() >= GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[1])
                    speed_threshold = Math.Max(0, current_license_level);
            }

            for (int i = 0; i < unlocked_tracks.Count; ++i)
            {
                // Without a crossing every unlocked track counts; each track's rating maps to the
                // highest goal it earns, and the smallest over all tracks is kept.
                if (WasSpeedPointThresholdCrossed() == false)
                {
                    TrackRecord trackRecord = playerState.GetTrackRecord(get_current_league(), unlocked_tracks[i].id, 0);
                    ret = Math.Min(ret, license_determine_highest_goal_earned(trackRecord.rating));
                }
                else
                {
                    // only look at tracks where the speed points have been hit.
                    if (unlocked_tracks[i].requiredLicense <= speed_threshold)
                    {
                        TrackRecord trackRecord = playerState.GetTrackRecord(get_current_league(), unlocked_tracks[i].id, 0);
                        ret = Math.Min(ret, license_determine_highest_goal_earned(trackRecord.rating));
                    }
                }
            }

            // The result is never lower than the current license.
            ret = Math.Max(current_license_level, ret);

            //Recheck to see if we're over the speed point max for the last played track.
            int still_max_speed_points = lic.GetHighestLevel();
            // A baseline below 7500 at license 0 allows at most level 1, and a baseline below
            // 20000 under level 2 allows at most level 2; e.g. current 0, baseline 5000 and ret 2
            // give 1.
            if (GSProxy.Instance.m_last_speed_points < GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[1] && current_license_level < 1)
            {
                still_max_speed_points = 1;
            }
            else if (GSProxy.Instance.m_last_speed_points < GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[2] && current_license_level < 2)
            {
                still_max_speed_points = 2;
            }

            ret = Math.Min(ret, still_max_speed_points);

            return ret;
        }

        /// <summary>
        /// Reads License's speed score requirement at that level directly.
        /// </summary>
        public static int RatingNeededForLicense(int licenseLevel)
        {
            return GSProxy.Instance.m_license.m_licenseSpeedScoreRequirements[licenseLevel];
        }

        /// <summary>
        /// The table holds levels 0 to 2.
        /// </summary>
        public static int GetDriverSpeedPointsNeededForThreshold(int unlock_level)
        {
            return GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[unlock_level];
        }

        /// <summary>
        /// Reads the entry one past badge_idx, so passing badgeIndex - 1 reads the entry at
        /// badgeIndex.
        /// </summary>
        private int get_next_player_badge_threshold(int badge_idx)
        {
            int next_badge_idx = badge_idx + 1;
            return GSProxy.Instance.m_badge_win_thresholds[next_badge_idx];
        }

        /// <summary>
        /// Starts from the stored badge count and advances while the track's wins reach the next
        /// threshold, so the count only grows; e.g. count 0 with 12 wins passes 5 and 10, stops at
        /// 25, and stores 2.
        /// </summary>
        private void update_player_badge_count(LeagueType league, TrackId track_id, int player_idx)
        {
            TrackRecord tr = m_player_state.GetTrackRecord(league, track_id, player_idx);
            
            int badgeIndex = 0;
            for(badgeIndex = tr.win_badge_count; 
                badgeIndex < m_badge_win_thresholds.Length && tr.wins >= get_next_player_badge_threshold(badgeIndex - 1); 
                badgeIndex++) ;
            
            tr.win_badge_count = badgeIndex;
        }

        public static IEventInfo GetDefaultEventInfo()
        {
            return GSProxy.Instance.defaultEvent;
        }

        /// <summary>
        /// Index 0 gets the platform user's name; others get a one-based label, e.g. index 1 gives
        /// "Player 2".
        /// </summary>
        public static string GetPlayerName(int player_idx)
        {
            if (player_idx == 0)
            {
                return PlatformProxy.platformUserFeatures.GetUserInfo().name;
            }
            else
            {
                return string.Format("Player {0}", player_idx + 1);
            }
        }

        /// <summary>
        /// Returns 0 when the current state keeps no selected event memory; the setter below
        /// ignores writes in that case.
        /// </summary>
        public static int GetSelectedEventIndexAtTrack(TrackId track_id)
        {
            ISelectedEventMemory event_memory = GSProxy.Instance.m_game_state.GetSelectedEventMemory();
            if (event_memory != null)
            {
                return event_memory.GetSelectedEventIdx(track_id);
            }
            return 0;
        }

        public static void SetSelectedEventIndexAtTrack(TrackId track_id, int event_idx)
        {
            ISelectedEventMemory event_memory = GSProxy.Instance.m_game_state.GetSelectedEventMemory();
            if (event_memory != null)
            {
                event_memory.SetSelectedEventIdx(track_id, event_idx);
            }
        }

        public static bool GetForceAIDriving()
        {
            return GSProxy.Instance.m_force_ai_driving;
        }

        public static void SetForceAIDriving(bool force_ai)
        {
            GSProxy.Instance.m_force_ai_driving = force_ai;
        }

        public static License license
        {
            get { return GSProxy.Instance.m_license; }
        }
        public static PlayerState playerState
        {
            get { return GSProxy.Instance.m_player_state; }
        }

        public static HistoricSeasonsAddendum historicSeasonsAddendum
        {
            get { return GSProxy.Instance.m_historic_seasons_addendum; }
        }

        public static bool SeasonGetSeasonHomePageBackFromRace()
        {
            return GSProxy.Instance.m_season_home_page_back_from_race;
        }

        /// <summary>
        /// The stored flag is returned unchanged by SeasonGetSeasonHomePageBackFromRace.
        /// </summary>
        public static void SeasonSetSeasonHomePageBackFromRace(bool goingToRace)
        {
            GSProxy.Instance.m_season_home_page_back_from_race = goingToRace;
        }

        /// <summary>
        /// True when current speed points have reached threshold 1 or 2 while the baseline in
        /// m_last_speed_points was below it, e.g. baseline 7000 and current 8000 cross 7500; going
        /// from 21000 to 25000 crosses none.
        /// </summary>
        public static bool WasSpeedPointThresholdCrossed()
        {
            bool was_crossed = false;
            int current_speed_points = GSProxy.playerState.GetPlayerSpeedPoints();
            //Don't include the first threshold
            for (int threshold = 1; threshold < GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED.Length; ++threshold)
                if (current_speed_points >= GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[threshold] && GSProxy.Instance.m_last_speed_points < GSProxy.Instance.UNLOCK_SPEED_POINTS_REQUIRED[threshold])
                
                {
                    was_crossed = true;
                    break;  // early break
                }
            return was_crossed;
        }
    };
}
