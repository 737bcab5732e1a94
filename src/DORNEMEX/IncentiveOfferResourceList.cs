/*
 * Declares an asset type, creatable from the editor menu, that holds incentive offer info entries
 * keyed by incentive offer id.
 */
using UnityEngine;

namespace DORNEMEX
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "New IncentiveOffer List.asset", menuName = "DORNEMEX/IncentiveOffer List")]
	public class IncentiveOfferResourceList : IdResourceList<IncentiveOfferInfo, IIncentiveOfferInfo, IncentiveOfferId> {}
}
