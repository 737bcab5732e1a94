/*
 * Declares the data list of IIncentiveOfferInfo entries, keyed by IncentiveOfferId.
 */
namespace DORNEMEX
{
	public interface IIncentiveOfferList : IDataList<IIncentiveOfferInfo, IncentiveOfferId>
	{
	}
}
