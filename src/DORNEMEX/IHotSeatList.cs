/*
 * Declares the data list of IHotSeat entries, keyed by HotSeatId.
 */
namespace DORNEMEX
{
	public interface IHotSeatList : IDataList<IHotSeat, HotSeatId>
	{
	}
}
