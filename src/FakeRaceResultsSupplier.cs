/*
 * Generates race results without running a race. Entries are first sorted by their AI rating for
 * the current event's track type. A finish order is then drawn at random, with the 15
 * highest-rated entries always taking places 0 to 14. A separate full shuffle gives the stage
 * order. Each entry gets a result record holding these places, stage points and wins when stages
 * are enabled, and further random values.
 */
using UnityEngine;
using DORNEMEX.GameState;
using System.Collections.Generic;
using DORNEMEX;
using TrackData = DORNEMEX.TrackData;

public class FakeRaceResultsSupplier : IRaceResultsSupplier
{
    /// <summary>
    /// Set at the start of GenerateRaceResults and read by the sort comparer, so it must be
    /// assigned before car_entries.Sort runs.
    /// </summary>
    TrackData.TrackType m_track_type;

    bool should_player_finish_last()
    {
        return false;
    }

    bool should_player_finish_first()
    {
        return false;
    }

    /// <summary>
    /// Short and dirt tracks share the short-course rating. A null persona rates 0, and a track
    /// type not listed here rates -1.
    /// </summary>
    int get_ai_skill_by_track_type(IPersona p)
    {
        if(p == null)
            return 0;

        switch(m_track_type)
        {
            case TrackData.TrackType.SHORT:
            case TrackData.TrackType.DIRT:
            return p.aiSkill.shortcourseRating;

            case TrackData.TrackType.NORMAL:
            return p.aiSkill.speedwayRating;

            case TrackData.TrackType.ROAD:
            return p.aiSkill.roadcourseRating;

            case TrackData.TrackType.SPEEDWAY:
            return p.aiSkill.superSpeedwayRating;
        }

        return -1;
    }

    /// <summary>
    /// Sorts descending by rating. Null entries compare as equal.
    /// </summary>
    int sort_by_ai_skill_for_track_type(CarEntry a, CarEntry b)
    {
        if(a == null || b == null)
        {
            return 0;
        }

        int a_skill = get_ai_skill_by_track_type(a.persona);
        int b_skill = get_ai_skill_by_track_type(b.persona);

        // Returns b minus a, so higher ratings sort first. For example, ratings 80 and 60 give
        // -20, which places the 80-rated entry ahead.
        return b_skill - a_skill;
    }

    ISPParticipantRaceResults[] IRaceResultsSupplier.GenerateRaceResults(ISeasonProgress season_progress, List<CarEntry> car_entries)
    {
        // The track type is taken from the season's current event and stored before sorting,
        // because the comparer depends on it.
        m_track_type = season_progress.GetSeasonInfo().seasonEventList[season_progress.GetCurrentEventIdx()].eventInfo.track.trackType;
        car_entries.Sort(sort_by_ai_skill_for_track_type);

        var ret = new List<ISPParticipantRaceResults>();
        var idxs = new List<int>();
        var stage_idxs = new List<int>();

        var player_participant_id = season_progress.GetPlayerParticipantId();

        int player_idx = -1;
        // Both index lists start as 0..n-1 over the sorted entries, and player_idx records where
        // the player landed after sorting.
        for(int i = 0, count = car_entries.Count; i < count; ++i)
        {
            idxs.Add(i);
            stage_idxs.Add(i);

            if(car_entries[i].passport.participant_id == player_participant_id)
            {
                player_idx = i;
            }
        }


        // Fisher–Yates in two blocks. For i below 15, the swap target is drawn from i to 14,
        // because Range excludes max. For later slots it is drawn from i to n-1. With 40 entries,
        // the top 15 rated therefore take places 0–14 in random order, and the rest take 15–39.
        for (int i = 0; i < idxs.Count; ++i)
        {
            int max = i < 15 ? Mathf.Min(15, idxs.Count) : idxs.Count;
            int a = idxs[i];
            int b_idx = UnityEngine.Random.Range(i, max);
            idxs[i] = idxs[b_idx];
            idxs[b_idx] = a;
        }

        // optionally adjust the player's finish position
        for (int i = 0; i < idxs.Count; ++i)
        {
            // optionally make the player win the race
            if (player_idx >= 0 && idxs[i] == 0 && should_player_finish_first())
            {
                int a = idxs[i];
                idxs[i] = idxs[player_idx];
                idxs[player_idx] = a;
            }

            //for testing purposes, sometimes make the player lose
            if (player_idx >= 0 && idxs[i] == idxs.Count - 1 && should_player_finish_last())
            {
                int a = idxs[i];
                idxs[i] = idxs[player_idx];
                idxs[player_idx] = a;
            }
        }

        // randomly determine the stage points
        for(int i = 0; i < stage_idxs.Count; ++i)
        {
            int swp = stage_idxs[i];
            int b_idx = UnityEngine.Random.Range(i, stage_idxs.Count);
            stage_idxs[i] = stage_idxs[b_idx];
            stage_idxs[b_idx] = swp;
        }

        TrackSettings.Data track_settings_data = GSProxy.gameState.GetTrackSettingsData();

        for(int i = 0, count = car_entries.Count; i < count; ++i)
        {
            ParticipantId pid = car_entries[i].passport.participant_id;
            PersonaId driver_id = car_entries[i].passport.persona_id;

            int stage_points = 0;
            int stage_wins = 0;
            // Places are zero-based: idxs[i] is the finish place of car_entries[i], and 0 is the
            // winner.
            if (track_settings_data.enableStages == DORNEMEX.TrackSettingsConfig.EnableStagesType.ENABLED)
            {
                // Points for the finish place are counted twice for two stages, and only the race
                // winner is credited with both stage wins.
                stage_points = StagePointsHelper.GetPointsForPlace(idxs[i]) * 2; //Add points for 2 stages
                stage_wins = (idxs[i] == 0) ? 2 : 0; // Add both stage wins to the 1st place
            }
        
            // The unnamed random values are an integer from 0 to 4 (Range excludes its max), a
            // float from 18 to 23, and a float from 80 to 95 rounded to an int.
            var rr = new SeasonProgress.SPParticipantRaceResults(
                               pid,
                               driver_id,
                               stage_points,
                               stage_wins,
                               Random.Range(0,5),
                               idxs[i],
                               stage_idxs[i],
                               Random.Range(18f, 23f),
                               Mathf.RoundToInt(Random.Range(80f, 95f)));
        
            ret.Add(rr);
        }

        return ret.ToArray();
    }
}
