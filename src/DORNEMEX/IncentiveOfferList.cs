/*
 * Binds the incentive offer resource asset to IdDataList, so IncentiveOfferInfo items are found by
 * IncentiveOfferId.
 */
using UnityEngine;

namespace DORNEMEX
{
	public class IncentiveOfferList : IdDataList<IncentiveOfferResourceList, IncentiveOfferInfo, IIncentiveOfferInfo, IncentiveOfferId>, IIncentiveOfferList
	{
		public IncentiveOfferList(IncentiveOfferResourceList erl) : base(erl)
		{
		}
	}
}
