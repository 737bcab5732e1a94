/*
 * Loading-screen data list built from a TrackLoadingInfoResourceList asset; it adds only a
 * constructor.
 */
namespace DORNEMEX
{
    public class TrackLoadingInfoList : DataList<TrackLoadingInfoResourceList, TrackLoadingInfo, ITrackLoadingInfo>
    {
        public TrackLoadingInfoList(TrackLoadingInfoResourceList list) : base(list) { }
    }
}
