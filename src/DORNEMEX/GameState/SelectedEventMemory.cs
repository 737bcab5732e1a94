/*
 * Keeps one selected event index per track, starting every track in the game data provider's track
 * list at 0; reads and writes go straight through the dictionary.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public class SelectedEventMemory : ISelectedEventMemory
    {
        private Dictionary<TrackId, int> m_dict = new Dictionary<TrackId, int>();

        public SelectedEventMemory()
        {
            // get the list of tracks
            ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;

            // for each track
            foreach (ITrackInfo track_info in track_list)
            {
                m_dict[track_info.id] = 0;
            }
        }

        /// <param name="track_id"></param>
        public int GetSelectedEventIdx(TrackId track_id)
        {
            // Throws KeyNotFoundException for a track id absent from the track list at
            // construction, unless SetSelectedEventIdx has since added that key through the
            // indexer.
            return m_dict[track_id];
        }

        /// <param name="track_id"></param>
        /// <param name="event_idx"></param>
        public void SetSelectedEventIdx(TrackId track_id, int event_idx)
        {
            m_dict[track_id] = event_idx;
        }
    }
}
