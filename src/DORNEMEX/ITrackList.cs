/*
 * Declares the data list of ITrackInfo entries, keyed by TrackId.
 */
namespace DORNEMEX
{
	public interface ITrackList : IDataList<ITrackInfo, TrackId>
	{
	}
}
