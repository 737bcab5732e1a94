/*
 * Declares the data list of IIncentiveInfo entries, keyed by IncentiveId.
 */
namespace DORNEMEX
{
	public interface IIncentiveList : IDataList<IIncentiveInfo, IncentiveId>
	{
	}
}
