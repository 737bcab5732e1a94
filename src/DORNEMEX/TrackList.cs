/*
 * Track data list built from a TrackResourceList asset; it adds only a constructor.
 */
using UnityEngine;
using DORNEMEX.TrackData;

namespace DORNEMEX
{
    public class TrackList : IdDataList<TrackResourceList, TrackInfo, ITrackInfo, TrackId>, ITrackList
    {
        public TrackList(TrackResourceList trl) : base(trl) { }
    }
}
