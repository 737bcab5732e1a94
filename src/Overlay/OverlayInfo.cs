/*
 * Provides two ISeasonStandingState implementations for the overlay. The fake one answers with
 * fixed values: no progress, null standings, 16 bracket drivers, 4 eliminations and an empty
 * bracket name. The real one reads GSProxy.gameState afresh on every call, going through the
 * season progress, the season view model and the player view model, and keeps no state of its own.
 * Apart from the two Has methods, each of the real one's methods assumes that progress exists.
 * Callers are expected to check HasSeasonProgress first.
 */
using DORNEMEX.GameState;
using UnityEngine;

namespace Overlay
{
    internal class DORNEMEXFakeSeasonStandingState : ISeasonStandingState
    {
        bool ISeasonStandingState.HasSeasonProgress()
        {
            return false;
        }

        bool ISeasonStandingState.HasSeasonStandings()
        {
            return false;
        }

        bool ISeasonStandingState.IsSeasonFinished()
        {
            return false;
        }

        int ISeasonStandingState.GetPreviousEventIdx()
        {
            return 0;
        }

        ParticipantId ISeasonStandingState.GetPlayerParticipantId()
        {
            return null;
        }

        ISeasonInfo ISeasonStandingState.GetSeasonInfo()
        {
            return null;
        }

        int ISeasonStandingState.SeasonGetCurrentBracketTotalDrivers()
        {
            return 16;
        }

        Sprite ISeasonStandingState.GetChaseGraphic(int event_idx)
        {
            return null;
        }

        SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetPointsSortedStandings()
        {
            return null;
        }

        SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetChaseSortedStandings()
        {
            return null;
        }

        int ISeasonStandingState.GetPlayerPointsPos()
        {
            return 0;
        }

        int ISeasonStandingState.GetPlayerBracketPos()
        {
            return 0;
        }

        bool ISeasonStandingState.IsPlayerInChase()
        {
            return false;
        }

        bool ISeasonStandingState.IsParticipantInPlayoffs(ParticipantId participant_id)
        {
            return false;
        }

        string ISeasonStandingState.GetCurrentBracketDisplayName()
        {
            return string.Empty;
        }

        SPParticipantStandingsDisplayRow ISeasonStandingState.GetPlayerPreraceStanding()
        {
            // Unlike the standings arrays, which are null, this returns an empty row object.
            return new SPParticipantStandingsDisplayRow();
        }

        int ISeasonStandingState.GetEliminationCount()
        {
            return 4;
        }
    }

    /// <summary>
    /// Answers each query from live game state, indexing the season's event and bracket lists
    /// directly.
    /// </summary>
    internal class DORNEMEXRealSeasonStandingState : ISeasonStandingState
    {
        /// <summary>
        /// Debug.Assert only logs an error; a null still comes back, and the caller's next member
        /// access throws.
        /// </summary>
        private ISeasonProgress get_season_progress()
        {
            var season_progress = GSProxy.gameState.GetSeasonProgress();
            Debug.Assert(season_progress != null);
            return season_progress;
        }

        private ISeasonProgressViewModel get_season_progress_view_model()
        {
            var season_progress_view_model = GSProxy.gameState.GetSeasonProgressViewModel();
            Debug.Assert(season_progress_view_model != null);
            return season_progress_view_model;
        }

        private ISeasonProgressPlayerViewModel get_season_progress_player_view_model()
        {
            var season_progress_view_model = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
            Debug.Assert(season_progress_view_model != null);
            return season_progress_view_model;
        }

        /// <summary>
        /// For a finished season this is the last event, for example 9 out of 10. Otherwise it is
        /// the current index minus 1, which gives -1 before the first event is run, so callers
        /// clamp it with Mathf.Max(0, ...).
        /// </summary>
        private int get_previous_event_idx(ISeasonProgress season_progress)
        {
            return (season_progress.IsSeasonFinished() ?
                season_progress.GetSeasonInfo().seasonEventList.Count - 1 :
                season_progress.GetCurrentEventIdx() - 1);
        }

        bool ISeasonStandingState.HasSeasonProgress()
        {
            return GSProxy.gameState.GetSeasonProgress() != null;
        }

        /// <summary>
        /// Tests the same thing as HasSeasonProgress: only whether season progress exists.
        /// </summary>
        bool ISeasonStandingState.HasSeasonStandings()
        {
            var season_progress = GSProxy.gameState.GetSeasonProgress();
            return season_progress != null;
        }

        bool ISeasonStandingState.IsSeasonFinished()
        {
            var season_progress = get_season_progress();
            return season_progress.IsSeasonFinished();
        }

        int ISeasonStandingState.GetPreviousEventIdx()
        {
            var season_progress = get_season_progress();
            return get_previous_event_idx(season_progress);
        }

        ParticipantId ISeasonStandingState.GetPlayerParticipantId()
        {
            var season_progress = get_season_progress();
            return season_progress.GetPlayerParticipantId();
        }

        ISeasonInfo ISeasonStandingState.GetSeasonInfo()
        {
            var season_progress = get_season_progress();
            return season_progress.GetSeasonInfo();
        }

        int ISeasonStandingState.SeasonGetCurrentBracketTotalDrivers()
        {
            var season_progress = get_season_progress();

            // Before any event has run, -1 is clamped to 0, so the first event's bracket is used.
            int previous_idx = Mathf.Max(0, get_previous_event_idx(season_progress));

            var season_info = season_progress.GetSeasonInfo();
            // Neither the event nor the bracket index is range-checked, so a bad index throws.
            var season_event = season_info.seasonEventList[previous_idx];
            ISeasonBracket season_bracket = season_info.seasonBracketList[season_event.seasonBracketIdx];
            return season_bracket.numChaseDrivers;
        }

        Sprite ISeasonStandingState.GetChaseGraphic(int event_idx)
        {
            var season_progress = get_season_progress();
            var season_info = season_progress.GetSeasonInfo();
            // The event index is used as given, with no clamping.
            var season_event = season_info.seasonEventList[event_idx];
            ISeasonBracket season_bracket = season_info.seasonBracketList[season_event.seasonBracketIdx];
            return season_bracket.bracketSprite;
        }

        SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetPointsSortedStandings()
        {
            var season_progress_view_model = get_season_progress_view_model();
            return season_progress_view_model.GetPointsSortedStandings();
        }

        SPParticipantStandingsDisplayRow[] ISeasonStandingState.GetChaseSortedStandings()
        {
            var season_progress_view_model = get_season_progress_view_model();
            return season_progress_view_model.GetChaseSortedStandings();
        }

        int ISeasonStandingState.GetPlayerPointsPos()
        {
            var season_progress_player_view_model = get_season_progress_player_view_model();
            return season_progress_player_view_model.GetPointsPos();
        }

        int ISeasonStandingState.GetPlayerBracketPos()
        {
            var season_progress_player_view_model = get_season_progress_player_view_model();
            return season_progress_player_view_model.GetBracketPos();
        }

        bool ISeasonStandingState.IsPlayerInChase()
        {
            var season_progress_player_view_model = get_season_progress_player_view_model();
            return season_progress_player_view_model.IsInChase();
        }

        bool ISeasonStandingState.IsParticipantInPlayoffs(ParticipantId participant_id)
        {
            var season_progress_view_model = get_season_progress_view_model();
            return season_progress_view_model.IsParticipantInPlayoffs(participant_id);
        }

        /// <summary>
        /// Unlike the methods around it, this uses the current event index, held to the last event
        /// once the season has run past it.
        /// </summary>
        string ISeasonStandingState.GetCurrentBracketDisplayName()
        {
            var season_progress = get_season_progress();
            var season_info = season_progress.GetSeasonInfo();
            // With 10 events, a current index of 10 after the final race reads event 9, and index
            // 4 reads event 4.
            var idx = Mathf.Min(season_progress.GetCurrentEventIdx(), season_info.seasonEventList.Count - 1);
            var bracket_idx = season_info.seasonEventList[idx].seasonBracketIdx;
            return season_info.seasonBracketList[bracket_idx].displayName;
        }

        SPParticipantStandingsDisplayRow ISeasonStandingState.GetPlayerPreraceStanding()
        {
            var season_progress_player_view_model = get_season_progress_player_view_model();
            return season_progress_player_view_model.GetPreraceStanding();
        }

        int ISeasonStandingState.GetEliminationCount()
        {
            var season_progress = get_season_progress();
            var season_info = season_progress.GetSeasonInfo();
            int previous_idx = Mathf.Max(0, get_previous_event_idx(season_progress));
            var season_progress_view_model = get_season_progress_view_model();
            // Makes the bracket index relative to the first chase bracket; an event in bracket 3,
            // with chase brackets starting at 1, gives bracket number 2.
            int bracket_number = season_info.seasonEventList[previous_idx].seasonBracketIdx - season_progress_view_model.GetFirstChaseBracketIdx();
            DORNEMEX.GameState.BracketSnapshot snapshot = season_progress_view_model.GetPlayoffBracketStandings(bracket_number);
            return snapshot.elimination_count;
        }

    }

}
