/*
 * Immutable record of one rolling-season result: the track, the finishing place and the points
 * earned, each set once by the constructor.
 */
namespace DORNEMEX
{
    public class RollingSeasonEvent
    {
        public RollingSeasonEvent(TrackId track_id, int place, int points)
        {
            TrackId = track_id;
            Place = place;
            Points = points;
        }


        public TrackId TrackId { get; private set; }
        public int Place { get; private set; }
        public int Points { get; private set; }
    }
}
