/*
 * Looks up events in the current game data provider's event list, fetching the provider through
 * GSProxy on each call. The per-track methods scan the list in order and use the same track-id
 * test. This keeps a valid event_idx for GetEventInfoAtTrack in the range 0 to
 * GetEventCountAtTrack minus 1.
 */
using DORNEMEX;
using DORNEMEX.GameState;

namespace DORNEMEX.GameState
{
    public static class EventListUtil
    {
    	static IGameDataProvider get_data_provider()
    	{
    		return GSProxy.gameState.GetGameDataProvider();
    	}

        /// <summary>
        /// event_idx counts only the events at the given track, in list order. For example, with
        /// events at tracks [A, B, A], track A and index 1 return the third entry. It returns null
        /// when there are fewer matches.
        /// </summary>
        public static IEventInfo GetEventInfoAtTrack(TrackId track_id, int event_idx)
    	{
            IEventList event_list = get_data_provider().eventList;
            int idx = 0;
            for (int i = 0; i < event_list.Count; ++i)
            {
                // Reads track.id on every event, so each listed event needs a track assigned.
                if(event_list[i].track.id == track_id)
                {
                    // The post-increment compares the match count before this event is counted, so
                    // the first match answers index 0.
                    if(idx++ == event_idx)
                    {
                        return event_list[i];
                    }
                }
            }

            return null;
    	}

        public static int GetEventCountAtTrack(TrackId track_id)
        {
            IEventList event_list = get_data_provider().eventList;
            int count = 0;
            for (int i = 0; i < event_list.Count; ++i)
            {
                if (event_list[i].track.id == track_id)
                {
                    ++count;
                }
            }

            return count;
        }

        // returns the event info with the given id
        public static IEventInfo GetEventInfo(EventId event_id)
        {
            IEventInfo ei = get_data_provider().eventList.GetById(event_id);

            return ei;
        }
    }
}
