using System;
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Types;

namespace DORNEMEX.Utility
{
    /// <summary>
    /// Handy utility functions for manipulating the SeasonProgress.
    /// </summary>
    public static class SeasonProgressUtil
    {
        /// <summary>
        /// Only declared here; it is never read or written in this class.
        /// </summary>
        static private int m_cahced_player_position;

        /// <summary>
        /// After the season ends the current index may be past the end, so it is clamped to the
        /// last event.
        /// </summary>
        static private int get_valid_current_event_idx(ISeasonProgress season_progress)
        {
            if (season_progress.IsSeasonFinished())
            {
                return season_progress.GetSeasonInfo().seasonEventList.Count - 1;
            }
            else
            {
                return season_progress.GetCurrentEventIdx();
            }
        }

        /// <summary>
        /// Creates a unique label based on the chase metrics to display for what "race" the player is currently in.
        /// This is probably the opposite of how the rest of the app uses bracket info, but the GetEventName seemed oddly specific.
        /// </summary>
        /// <param name="event_idx"></param>
        public static string GetRaceLabel(int event_idx)
        {
            ISeasonProgress season_progress = get_season_progress();
            return GetRaceLabel(season_progress, season_progress.GetSeasonInfo(), event_idx);
        }

        public static string GetRaceLabel( ISeasonProgress season_progress, ISeasonInfo season_info, int event_idx )
        {
            // An index equal to the event count means one past the last race and is labelled end
            // of season.
            if( event_idx == season_info.seasonEventList.Count )
            {
                return "End Of Season";
            }

            int bracket_index = season_info.seasonEventList[ event_idx ].seasonBracketIdx;
            ISeasonBracket bracket = season_info.seasonBracketList[ bracket_index ];
            string retStr = bracket.displayName;

            // most chases consist of multiple races
            if( bracket.isChase )
            {
                // With no season progress, the current event is taken as the first one.
                int current_event_idx = (season_progress == null) ? (0) : GetValidCurrentEventIndex( season_progress );

                // If you don't have the season progress (pre-progress your getting the season info from the game data provider
                // in which case all season info will be available (even the player positioning data, but no season progress),
                // or you have the season progress and you're still in the current chase
                if ( (season_progress == null) ||
                     (season_progress.GetParticipantSeasonInfo( season_progress.GetPlayerParticipantId() ).furthestBracketReachedIdx ==
                      season_info.seasonEventList[current_event_idx].seasonBracketIdx) )
                {
                    // only >1 for some scenario chases, like Reign of Terror
                    if ( bracket.numRaces > 1 )
                    {
                        // Turns the season event index into an index within the chase by
                        // subtracting the races of every earlier bracket. Example: brackets of 26
                        // and 3 races, event 27 gives 27 - 26 = 1, so the label reads RACE 2.
                        int chase_event_idx = event_idx;
                        for( int i = 0; i < bracket_index; ++i )
                        {
                            chase_event_idx -= season_info.seasonBracketList[ i ].numRaces;
                        }
                        retStr += "  -  RACE " + ((chase_event_idx % bracket.numRaces) + 1);
                    }
                }
                // There is season progress and the player has moved past this chase, so we only want to show
                // the season race number, and not information based on the chase metrics
                else
                {
                    // The bracket name is replaced here rather than added to.
                    retStr = "RACE " + (event_idx + 1);
                }
            }
            else
            {
                // This is appended straight after the bracket name, with no separator.
                retStr += "RACE " + (event_idx + 1);
            }
            
            return retStr;
        }

        public static int GetValidCurrentEventIndex()
        {
            ISeasonProgress season_progress = get_season_progress();

            return get_valid_current_event_idx(season_progress);
        }

        /// <param name="season_progress"></param>
        public static int GetValidCurrentEventIndex(ISeasonProgress season_progress)
        {
            return get_valid_current_event_idx(season_progress);
        }

        public static int GetValidPreviousEventIndex()
        {
            ISeasonProgress season_progress = get_season_progress();
            return GetValidPreviousEventIndex(season_progress);
        }

        /// <param name="season_progress"></param>
        public static int GetValidPreviousEventIndex(ISeasonProgress season_progress)
        {
            if (season_progress.IsSeasonFinished())
            {
                return season_progress.GetSeasonInfo().seasonEventList.Count - 1;
            }
            else
            {
                // Need to return the previous event idx if we're not at the first event
                int index = season_progress.GetCurrentEventIdx() - 1;
                // At the first event there is no previous one, so this returns 0, the same as the
                // current index.
                if (index < 0)
                {
                    index = 0;
                }
                return index;
            }
        }

        /// <summary>
        /// Get the number of races completed.
        /// NOTE: It knows if the season is finished and will return the correct value.
        /// </summary>
        public static int GetNumRacesCompleted(ISeasonProgress season_progress)
        {
            int index = SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);
            // Once finished, the index is clamped to the last event, which has itself been raced,
            // so one is added. Example: 10 events finished gives 9 + 1 = 10.
            int results = (season_progress.IsSeasonFinished()) ? index + 1 : index;

            return results;
        }

        /// <param name="season_progress"></param>
        /// <param name="sp_player_vm"></param>
        public static int FindBracketAppropriatePlayerPosition(ISeasonProgress season_progress, ISeasonProgressPlayerViewModel sp_player_vm)
        {
            int current_event_idx = GetValidCurrentEventIndex(season_progress);

            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            int bracket_idx = season_info.seasonEventList[current_event_idx].seasonBracketIdx;
            ISeasonBracket bracket = season_info.seasonBracketList[bracket_idx];

            bool is_chase = bracket.isChase;

            // Chase brackets show chase position...Completed regular season brackets show points position...
            int position = ( is_chase ? sp_player_vm.GetBracketPos() : sp_player_vm.GetPointsPos() );
        
            return position;
        }

        /// <param name="final_event_idx"></param>
        /// <param name="season_progress_player_view"></param>
        public static int FindPlayerAverageFinish(int final_event_idx, ISeasonProgressPlayerViewModel season_progress_player_view)
        {
            // Sum the finish positions...
            int total = 0;
            // Covers events 0 to final_event_idx inclusive, which is why the division uses
            // final_event_idx + 1.
            for ( int i = 0; i <= final_event_idx; i++)
            {
                total += season_progress_player_view.GetFinishPos(i);
            }

            float average = (float)total / (final_event_idx+1);
            // Mathf.RoundToInt rounds halves to even, so an average of 2.5 gives 2.
            return Mathf.RoundToInt( average );
        }

        /// <param name="season_id"></param>
        public static ISeasonInfo GetSeasonInfoBeforeSeasonProgressCreation( SeasonId season_id )
        {
            // Reads from the game data provider so it works before any season progress exists;
            // returns null if no season matches.
            ISeasonList season_list = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;

            foreach (ISeasonInfo season_info in season_list)
            {
                if (season_info.id == season_id)
                {
                    return season_info;
                }
            }

            return null;
        }

        public static bool IsSeasonInChase()
        {
            ISeasonProgress season_progress = get_season_progress();

            return IsSeasonInChase(season_progress);
        }

        /// <param name="season_progress"></param>
        public static bool IsSeasonInChase(ISeasonProgress season_progress)
        {
            int event_idx = GetValidCurrentEventIndex(season_progress);
            int bracket_idx = season_progress.GetSeasonInfo().seasonEventList[event_idx].seasonBracketIdx;

            ISeasonBracket bracket = season_progress.GetSeasonInfo().seasonBracketList[bracket_idx];
            return bracket.isChase;
        }

        static private ISeasonProgress get_season_progress()
        {
            ISeasonProgress season_progress = GSProxy.gameState.GetSeasonProgress();

            return season_progress;
        }

    } // class SeasonProgressUtil

} // namespace DORNEMEX.Utility
