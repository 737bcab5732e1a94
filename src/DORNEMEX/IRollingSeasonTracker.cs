/*
 * Tracks rolling season points per participant. Results go in through AddResult, bracketed by
 * StartAddingResults and FinishAddingResults. Totals and event lists are read per participant;
 * Remove drops one participant and Clear drops all.
 */
namespace DORNEMEX
{
    public interface IRollingSeasonTracker
    {
        void StartAddingResults();

        void AddResult(ParticipantId id, TrackId track_id, int place, IStageResultHandler srh);

        void FinishAddingResults();

        int GetTotalPoints(ParticipantId id);

        System.Collections.Generic.IList<RollingSeasonEvent> GetList(ParticipantId id);

        void Remove(ParticipantId id);

        void Clear();
    }
}
