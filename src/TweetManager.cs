/*
 * Decides which tweet assets to show from the state of the player's career. The constructor loads
 * the tweet list from the game data provider once and sorts it by ascending priority.
 * CheckForConditionalMessages then refreshes the current league and the player's viewed-tweet ids,
 * tests each tweet in that order through is_message_triggered, and records the non-repeatable hits
 * as viewed so later calls skip them. is_message_triggered chains one check_* helper for each
 * condition a tweet sets, and most helpers read career progress for the league raced last. The
 * current league and the viewed ids are singleton state that the helpers read, so
 * CheckForConditionalMessages must set them before any check runs.
 */
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

/// <summary>
/// Static entry points reach their state through the singleton Instance, so the fields below belong
/// to that one object.
/// </summary>
public class TweetManager : DORNEMEX.Types.Singleton<TweetManager>
{
    /// <summary>
    /// Holds every tweet from the data list in ascending priority after construction; this order
    /// becomes the order of the list CheckForConditionalMessages returns.
    /// </summary>
    private List<ITweetInfo> m_tweets = new List<ITweetInfo>(); 
    /// <summary>
    /// Ids the player has already seen, replaced from the player state at the start of each check
    /// call; check_viewed searches it for a tweet's own id and for its prerequisite.
    /// </summary>
    private List<int> m_viewedTweets = new List<int>();
    /// <summary>
    /// The league the player is in now, refreshed on each check call; the league, did-win, standing
    /// and close-finish checks compare against it.
    /// </summary>
    private LeagueType m_current_league;

    /// <summary>
    /// The data list the tweet cache was built from.
    /// </summary>
    public TweetList tweetList;

    /// <summary>
    /// Fills the tweet cache from the provider's list and sorts it; the checks never re-read the
    /// data list afterwards.
    /// </summary>
    public TweetManager()
    {
        Instance.tweetList = GSProxy.gameState.GetGameDataProvider().tweetList;

        for(int x = 0; x < Instance.tweetList.Count; x++)
            Instance.m_tweets.Add(Instance.tweetList[x]);

        m_tweets.Sort(sort_by_priority);
    }

    /// <summary>
    /// Returns the tweets whose conditions all hold right now, in ascending priority, or an empty
    /// list when none trigger. The call has a side effect: non-repeatable results are added to the
    /// player's viewed set, so the next call does not return them again.
    /// </summary>
    public static List<ITweetInfo> CheckForConditionalMessages()
    {
        // Refreshed on every call so that league-based checks compare against the league the
        // player is in now.
        Instance.m_current_league = DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
        Instance.m_viewedTweets = GSProxy.playerState.GetViewedTweets();

        // The league of the previous career event; LeagueType.MAX means there is none, which makes
        // every check that goes through season_progress_exists fail.
        var last_race_series = GSProxy.gameState.GetCareerProgress().GetLeagueTypeForPreviousEvent();
        
        List<ITweetInfo> triggered_list = new List<ITweetInfo>();
        // Every tweet is tested against the same snapshot of viewed ids.
        for (var i = 0; i < Instance.m_tweets.Count; i++)
        {   
            if (is_message_triggered(Instance.m_tweets[i], last_race_series))
                triggered_list.Add(Instance.m_tweets[i]);
        }

        // Marking runs only after all tweets are tested, so a tweet triggered in this call cannot
        // satisfy another tweet's prerequisite until the next call.
        for(var i = 0; i < triggered_list.Count; i++)
        {
            // Repeatable tweets are not recorded, so check_viewed holds them back only if their id
            // is already in the viewed set.
            if (triggered_list[i].isRepeatable == false)
                GSProxy.playerState.AddViewedTweet(triggered_list[i].id);
        }

        return triggered_list;
    }

    /// <summary>
    /// Applies each condition the tweet sets and rejects the tweet at the first one that fails. A
    /// condition is unset at its sentinel: -1 for the prerequisite, season, standing, did-win,
    /// incident and rival values and the factors; 0 or less for the fans, earnings, wins, races,
    /// streak, lifetime-wins and team-ranking thresholds; LeagueType.MAX for the league;
    /// TeamId.NONE_TEAM_ID for the team; false for the flags.
    /// </summary>
    static bool is_message_triggered(ITweetInfo info, LeagueType last_raced_series)
    {
        if (check_viewed(info.id))
            return false;
        // Only non-repeatable tweets enter the viewed set here, so a repeatable prerequisite is
        // met only if its id is already in that set.
        if (info.prerequisite > -1 && !check_viewed(info.prerequisite))
            return false;
        if (info.league != LeagueType.MAX && !check_league_required(info, last_raced_series))
            return false;
        // Has no sentinel and runs for every tweet; with no career player state it fails them all.
        if (!check_hot_seat_required(info))
            return false;
        if (info.seasonCount > -1 && !check_for_season_count(info))
            return false;
        if (info.isSeasonFinished && !check_for_season_finish(info))
            return false;
        if (info.isPostSeason && !check_for_post_season(info))
            return false;
        if (info.seasonStanding > -1 && !check_for_season_standing(info))
            return false;
        if (info.maxSeasonStanding > -1 && !check_for_max_season_standing(info))
            return false;
        if (info.fansRequired > 0 && !check_fans_required(info))
            return false;
        if (info.careerEarnings > 0 && !check_career_earnings(info))
            return false;
        if (info.didWin > -1 && !check_did_win(info, last_raced_series))
            return false;
        // A single finish cannot fall in two of the top-5, top-10 and top-20 ranges, so a tweet
        // with two of these flags set cannot pass.
        if (info.gotTop5 && !check_got_top_5(last_raced_series))
            return false;
        if (info.gotTop10 && !check_got_top_10(last_raced_series))
            return false;
        if (info.gotTop20 && !check_got_top_20(last_raced_series))
            return false;
        if (info.numberOfWins > 0 && !check_win_count(info, last_raced_series))
            return false;
        if (info.lifetimeWins > 0 && !check_lifetime_win_count(info))
            return false;
        if (info.numberOfRaces > 0 && !check_number_of_races(info, last_raced_series))
            return false;
        if (info.winsInARow > 0 && !check_wins_in_a_row(info, last_raced_series))
            return false;
        if (info.incidentCount > -1 && !check_incident_count(info))
            return false;
        // Both rival values must be set; if either is -1, the condition is off.
        if (info.rivalLevel > -1 && info.rivalCount > -1 && !check_rival_levels(info))
            return false;
        // This check may overwrite the tweet's persona id as a side effect.
        if (info.incidentWithCheck && !check_for_incidents_with(info))
            return false;
        if (info.slumpFactor > -1 && !check_slump(info, last_raced_series))
            return false;
        if (info.streakFactor > -1 && !check_streak(info, last_raced_series))
            return false;
        if (info.closeWinFactor > -1.0f && !check_close_win(info, last_raced_series))
            return false;
        if (info.closeLossFactor > -1.0f && !check_close_loss(info, last_raced_series))
            return false;
        if (info.gainedMomentum && !check_gained_momentum())
            return false;
        if (info.isInChase && !check_is_in_chase(last_raced_series))
            return false;
        if (info.joinedNewTeam && !check_joined_new_team(info))
            return false;
        if (info.teamId != TeamId.NONE_TEAM_ID && !check_team(info))
            return false;
        if (info.teamRanking > 0 && !check_team_ranking(info))
            return false;
        return true;
    }

    /// <summary>
    /// Returns the movie path under the Tweets folder, or null when the tweet names no video; a
    /// video name of "crash" gives "Tweets/crash".
    /// </summary>
    public static string GetVideoSubPath(ITweetInfo tweet)
    {
        if(string.IsNullOrEmpty(tweet.videoName))
            return null;

        return "Tweets/" + tweet.videoName;
    }

    public static bool CheckForVideo(ITweetInfo tweet)
    {
        string subPath = GetVideoSubPath(tweet);
        // The null test short-circuits, so MovieExists is never called with a null path.
        return (subPath != null) && MoviePlayer.MovieExists(subPath);
    }

    static int sort_by_priority(ITweetInfo a, ITweetInfo b)
    {
        // A negative result puts a first, so priority 1 sorts before priority 5.
        return a.priority - b.priority;
    }

    /// <summary>
    /// Before the first check call the snapshot is the initial empty list, so nothing counts as
    /// viewed.
    /// </summary>
    static bool check_viewed(int tweetId)
    {
        return Instance.m_viewedTweets.Contains(tweetId);
    }

    /// <summary>
    /// Passes only when the tweet's league is the current league and the previous event was either
    /// in that league or absent (MAX). For example, with current league A, the last event in league
    /// B and tweet league A, the check fails.
    /// </summary>
    static bool check_league_required(ITweetInfo info, LeagueType last_race_series)
    {
        bool event_check = last_race_series == LeagueType.MAX || last_race_series == info.league;
        return info.league == Instance.m_current_league && event_check;
    }

    /// <summary>
    /// Sorts tweets by hot-seat status against the player's hot-seat league H. Outside the hot
    /// seat, only non-hot-seat tweets pass. In the hot seat, a hot-seat tweet needs league H and
    /// any other tweet needs a league other than H, so a normal tweet set to H is held back while
    /// the player holds H's hot seat.
    /// </summary>
    static bool check_hot_seat_required(ITweetInfo info)
    {
        ICareerPlayerState career_player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();
        if (career_player_state == null)
            return false;

        bool player_in_hotseat = career_player_state.PlayerIsInHotSeatLeague();

        if (!player_in_hotseat)
        {
            return !info.isHotSeat;
        }
        else
        {
            if (info.isHotSeat)
                return career_player_state.GetHotSeatLeague() == info.league;

            return !(career_player_state.GetHotSeatLeague() == info.league);
        }
    }

    /// <summary>
    /// Requires at least seasonCount seasons, counted over the whole career for league MAX and in
    /// the tweet's league otherwise. A stored 0 passes the &gt;-1 guard, so it is tested as at
    /// least zero seasons.
    /// </summary>
    static bool check_for_season_count(ITweetInfo info)
    {
        var cp = GSProxy.gameState.GetCareerProgress();

        if (cp == null)
            return false;

        if (info.league == LeagueType.MAX)
            return cp.GetCurrentSeasonCount() >= info.seasonCount;
        else
            return cp.GetCurrentSeasonCount(info.league) >= info.seasonCount;
    }

    /// <summary>
    /// Reads the season of the tweet's own league, not that of the current or last-raced league;
    /// with no season record the check fails.
    /// </summary>
    static bool check_for_season_finish(ITweetInfo info)
    {
        ISeasonProgress isp = GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(info.league);

        if (isp == null)
            return false;

        return isp.IsSeasonFinished();
    }

    /// <summary>
    /// Passes only while the career is in the post-season state; nothing else on the tweet is read.
    /// </summary>
    static bool check_for_post_season(ITweetInfo info)
    {
        var cp = GSProxy.gameState.GetCareerProgress();

        if (cp == null)
            return false;

        return cp.GetCurrentState() == CareerProgressState.POST_SEASON;
    }

    /// <summary>
    /// Requires the current league's bracket position to be strictly below seasonStanding; with
    /// seasonStanding 3, positions 0, 1 and 2 pass.
    /// </summary>
    static bool check_for_season_standing(ITweetInfo info)
    {
        ISeasonProgressPlayerViewModel isp = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(Instance.m_current_league);
        if (isp == null)
            return false;

        bool big_enough = isp.GetBracketPos() < info.seasonStanding;

        return big_enough;
    }

    /// <summary>
    /// Requires the current league's points position to be at least maxSeasonStanding - 1; with 10,
    /// position 9 and up pass and 8 fails.
    /// </summary>
    static bool check_for_max_season_standing(ITweetInfo info)
    {
        ISeasonProgressPlayerViewModel isp = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(Instance.m_current_league);
        if (isp == null)
            return false;

        bool small_enough = isp.GetPointsPos() >= info.maxSeasonStanding-1;

        return small_enough;
    }

    /// <summary>
    /// Compares the highest of the player's fan count and the fan totals of any pending incentive
    /// or hot-seat result. For example, 500 fans, an incentive fanFinish of 800 and no hot-seat
    /// result give 800, which meets a fansRequired of 750.
    /// </summary>
    static bool check_fans_required(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        if (progress != null)
        {
            var fans = progress.GetCareerPlayerState().GetFans();

            IncentiveResultDisplay incen = progress.GetIncentiveResult();
            if (incen != null)
            {
                fans = UnityEngine.Mathf.Max(incen.fanFinish, fans);
            }

            HotSeatOfferDisplay offer = progress.GetHotSeatResult();
            if (offer != null)
            {
                fans = UnityEngine.Mathf.Max(offer.fanFinish, fans);
            }

            if (fans >= info.fansRequired)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Follows the fan check's pattern for money; each result total is cast to int before the
    /// maximum is taken.
    /// </summary>
    static bool check_career_earnings(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        if (progress != null)
        {
            var money = progress.GetCareerPlayerState().GetMoney();

            IncentiveResultDisplay incen = progress.GetIncentiveResult();
            if (incen != null)
            {
                money = UnityEngine.Mathf.Max((int) incen.moneyFinish, money);
            }

            HotSeatOfferDisplay offer = progress.GetHotSeatResult();
            if (offer != null)
            {
                money = UnityEngine.Mathf.Max((int) offer.moneyFinish, money);
            }

            return money >= info.careerEarnings;
        }

        return false;
    }

    /// <summary>
    /// Reads the finish of the last raced event, where 0 is a win. It fails when the last event was
    /// outside the current league or that league has no season.
    /// </summary>
    static bool check_did_win(ITweetInfo info, LeagueType last_raced_series)
    {
        if (last_raced_series != Instance.m_current_league)
            return false;

        if (season_progress_exists(last_raced_series))
        {
            var event_id = get_last_raced_event_idx_for_season(last_raced_series);
            if (event_id == 0 && event_id == SeasonProgressUtil.GetValidCurrentEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series))) // career intro - not raced
                return false;
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetFinishPos(event_id);

            // didWin 0 wants any finish other than 0; any other value wants finish 0.
            if (info.didWin == 0)
                return finish != 0;
            else
                return finish == 0;
        }

        return false;
    }

    static bool check_got_top_5(LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var event_id = get_last_raced_event_idx_for_season(last_raced_series);
            if (event_id == 0 && event_id == SeasonProgressUtil.GetValidCurrentEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series))) // career intro - not raced
                return false;
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetFinishPos(event_id);

            // Finish indices 1 to 4 pass; a win (0) does not count here.
            return 0 < finish && finish < 5;
        }

        return false;
    }

    static bool check_got_top_10(LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var event_id = get_last_raced_event_idx_for_season(last_raced_series);
            if (event_id == 0 && event_id == SeasonProgressUtil.GetValidCurrentEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series))) // career intro - not raced
                return false;
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetFinishPos(event_id);

            // Only finish indices 5 to 9 pass, so a finish that counts for top-5 does not also
            // count for top-10.
            return 4 < finish && finish < 10;
        }

        return false;
    }

    static bool check_got_top_20(LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var event_id = get_last_raced_event_idx_for_season(last_raced_series);
            if (event_id == 0 && event_id == SeasonProgressUtil.GetValidCurrentEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series))) // career intro - not raced
                return false;
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetFinishPos(event_id);

            // Only finish indices 10 to 19 pass.
            return 9 < finish && finish < 20;
        }

        return false;
    }

    /// <summary>
    /// Counts season wins in the last raced league, not in the current one.
    /// </summary>
    static bool check_win_count(ITweetInfo info, LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetTotalSeasonWins();

            return finish >= info.numberOfWins;
        }

        return false;
    }

    /// <summary>
    /// Counts wins over the whole career, whatever the last race was.
    /// </summary>
    static bool check_lifetime_win_count(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        if (progress != null)
        {
            return progress.CalcTotalWins() >= info.lifetimeWins;
        }

        return false;
    }

    /// <summary>
    /// Takes the season's current valid event index as the number of races run; with numberOfRaces
    /// 3, an index of 3 or more passes.
    /// </summary>
    static bool check_number_of_races(ITweetInfo info, LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var races = SeasonProgressUtil.GetValidCurrentEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series));

            return races >= info.numberOfRaces;
        }

        // With no season this is true only for thresholds of 0 or less; is_message_triggered calls
        // it only with positive ones, so from there it yields false.
        return 0 >= info.numberOfRaces;
    }

    /// <summary>
    /// Compares the current win streak in the last raced league's season.
    /// </summary>
    static bool check_wins_in_a_row(ITweetInfo info, LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            var finish = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series).GetWinStreak();

            return finish >= info.winsInARow;
        }

        return 0 >= info.winsInARow;
    }

    /// <summary>
    /// incidentCount 0 wants no recent incidents; a positive value wants at least that many.
    /// </summary>
    static bool check_incident_count(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        if (progress != null)
        {
            int incidents = progress.GetRecentIncidentCount();
            if (info.incidentCount == 0)
                return incidents == 0;
            else
                return incidents >= info.incidentCount;
        }

        return false;
    }

    /// <summary>
    /// If the tweet's persona resolves in any league, the check passes when there was an incident
    /// with that persona. Otherwise, when there is any recent incident, it writes a random recent
    /// incident persona into the tweet through SetPersonaId and passes. That write stays on the
    /// shared tweet object, so later calls take the first branch if the stored id resolves.
    /// </summary>
    static bool check_for_incidents_with(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        var persona = DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(info.personaId);
        if ( progress != null )
        {
            if ( persona != null )
            {
                return progress.HadAnIncidentWith(info.personaId);
            }
            else if ( progress.GetRecentIncidentCount() > 0 )
            {
                info.SetPersonaId(progress.GetRandomRecentIncidentWith());
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// League MAX counts rivals at the anger level across all leagues; in the tweet's league, level
    /// 0 uses GetRivalCountAtAngerLevel and other levels use GetRivalCountByAngerLevel. In every
    /// case the count must reach rivalCount.
    /// </summary>
    static bool check_rival_levels(ITweetInfo info)
    {
        var progress = GSProxy.gameState.GetCareerProgress();
        if ( progress != null )
        {
            if (info.league == LeagueType.MAX)
                return progress.GetRivalCountByAngerLevelInAnyLeague(info.rivalLevel) >= info.rivalCount;
            else if ( info.rivalLevel == 0 )
                return progress.GetRivalCountAtAngerLevel(info.rivalLevel, info.league) >= info.rivalCount;
            else
                return progress.GetRivalCountByAngerLevel(info.rivalLevel, info.league) >= info.rivalCount;
        }

        return false;
    }

    /// <summary>
    /// Each of the last three finishes must exceed the average finish by more than slumpFactor.
    /// With average 8 and slumpFactor 2, the finishes at startIdx, startIdx-1 and startIdx-2 must
    /// all be above 10.
    /// </summary>
    static bool check_slump(ITweetInfo info, LeagueType last_raced_series)
    {
        int checkLength = 3;
        if (season_progress_exists(last_raced_series))
        {
            var spvm = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
            if (spvm == null)
                return false;

            int startIdx = get_last_raced_event_idx_for_season(last_raced_series);
            // Requires at least three earlier events, so that the average covers events before the
            // checked window.
            if (startIdx < checkLength)
                return false;

            // The average is taken with the index just before the checked window; a negative
            // average is treated as no data.
            int longTermAvg = SeasonProgressUtil.FindPlayerAverageFinish(startIdx - checkLength, spvm);
            if (longTermAvg < 0)
                return false;

            for(int i = 0; i < checkLength; ++i)
            {
                int currPos = spvm.GetFinishPos(startIdx - i);
                // A single finish at or within the threshold is enough to rule out the condition.
                if( currPos <= longTermAvg+info.slumpFactor )
                {
                    return false;
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Each of the last three finishes must be better than the average by at least streakFactor.
    /// With average 12 and streakFactor 4, each finish must be 8 or lower.
    /// </summary>
    static bool check_streak(ITweetInfo info, LeagueType last_raced_series)
    {
        int checkLength = 3;
        if (season_progress_exists(last_raced_series))
        {
            var spvm = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
            if (spvm == null)
                return false;

            int startIdx = get_last_raced_event_idx_for_season(last_raced_series);
            if (startIdx < checkLength)
                return false;

            int longTermAvg = SeasonProgressUtil.FindPlayerAverageFinish(startIdx - checkLength, spvm);
            if (longTermAvg < 0)
                return false;

            for (int i = 0; i < checkLength; ++i)
            {
                int currPos = spvm.GetFinishPos(startIdx - i);
                if (longTermAvg - currPos < info.streakFactor)
                {
                    return false;
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires the last race to be in the current league, then passes when the recent
    /// position-down time delta is no larger than closeWinFactor; with 0.5, a delta of 0.3 passes
    /// and 0.7 fails.
    /// </summary>
    static bool check_close_win(ITweetInfo info, LeagueType last_raced_series)
    {
        if (last_raced_series != Instance.m_current_league)
            return false;

        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();
        if (player_state != null)
        {
            if (player_state.GetRecentPosDownRaceTimeDelta() < 0.0f)
                return false; // never had a slim win

            return info.closeWinFactor >= player_state.GetRecentPosDownRaceTimeDelta();
        }

        return false;
    }

    /// <summary>
    /// Works like check_close_win, using the position-up time delta and closeLossFactor.
    /// </summary>
    static bool check_close_loss(ITweetInfo info, LeagueType last_raced_series)
    {
        if (last_raced_series != Instance.m_current_league)
            return false;

        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();
        if (player_state != null)
        {
            if (player_state.GetRecentPosUpRaceTimeDelta() < 0.0f)
                return false; // never had a slim loss

            return info.closeLossFactor >= player_state.GetRecentPosUpRaceTimeDelta();
        }

        return false;
    }

    /// <summary>
    /// With no player state the check fails.
    /// </summary>
    static bool check_gained_momentum()
    {
        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();
        if (player_state != null)
            return player_state.JustGainedMomentum();

        return false;
    }

    /// <summary>
    /// Reads the chase flag for the last raced league's season; with no season view model the check
    /// fails.
    /// </summary>
    static bool check_is_in_chase(LeagueType last_raced_series)
    {
        ISeasonProgressPlayerViewModel progress = GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series);
        if (progress != null)
            return progress.IsInChase();

        return false;
    }

    /// <summary>
    /// With a league set, compares the team joined in that league's recent season with the current
    /// one. With MAX, it scans each league below MAX and passes on the first change, skipping
    /// leagues where either team is missing.
    /// </summary>
    static bool check_joined_new_team(ITweetInfo info)
    {
        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();

        if ( player_state != null )
        {
            if (info.league != LeagueType.MAX)
            {
                var league = info.league;
                TeamDisplay oldTeam = player_state.GetJoinedTeamByLeagueInRecentSeason(league);
                TeamDisplay currTeam = player_state.GetJoinedTeamByLeague(league);

                if (oldTeam == null || currTeam == null)
                    return false;

                return oldTeam.id != currTeam.id;
            }
            else
            {
                for (int i = 0; i < (int)LeagueType.MAX; i++)
                {
                    var league = (LeagueType)i;
                    TeamDisplay oldTeam = player_state.GetJoinedTeamByLeagueInRecentSeason(league);
                    TeamDisplay currTeam = player_state.GetJoinedTeamByLeague(league);

                    if (oldTeam == null || currTeam == null)
                        continue;

                    if (oldTeam.id != currTeam.id)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Passes when any team the player has joined has the tweet's team id.
    /// </summary>
    static bool check_team(ITweetInfo info)
    {
        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();

        if (player_state != null)
        {
            var team_list = player_state.GetJoinedTeams();

            foreach (var team in team_list)
            {
                if (team.id == info.teamId)
                    return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// With league MAX, any joined team with exactly this ranking passes; otherwise only the team
    /// joined in the tweet's league is compared, and a missing team fails.
    /// </summary>
    static bool check_team_ranking(ITweetInfo info)
    {
        var player_state = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState();

        if (player_state != null)
        {
            if (info.league == LeagueType.MAX)
            {
                var team_list = player_state.GetJoinedTeams();

                foreach (var team in team_list)
                {
                    if (team != null && team.ranking == info.teamRanking)
                        return true;
                }

                return false;
            }
            else
            {
                return (player_state.GetJoinedTeamByLeague(info.league) != null && player_state.GetJoinedTeamByLeague(info.league).ranking == info.teamRanking);
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the index of the last valid previous event in the league's season, or -1 when there
    /// is no season; callers read a finish from that index.
    /// </summary>
    static int get_last_raced_event_idx_for_season(LeagueType last_raced_series)
    {
        if (season_progress_exists(last_raced_series))
        {
            return SeasonProgressUtil.GetValidPreviousEventIndex(GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(last_raced_series));
        }
        return -1;
    }

    /// <summary>
    /// MAX means there was no previous event, so it never has a season; any other league needs a
    /// season view model.
    /// </summary>
    static bool season_progress_exists(LeagueType last_raced_series)
    {
        if (last_raced_series == LeagueType.MAX)
            return false;

        return GSProxy.gameState.GetCareerProgress().GetSeasonProgressPlayerViewModelByLeague(last_raced_series) != null;
    }
}
