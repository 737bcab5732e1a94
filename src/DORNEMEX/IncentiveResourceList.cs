/*
 * Declares an editor-creatable asset type that holds incentive info entries keyed by incentive id.
 */
using UnityEngine;

namespace DORNEMEX
{
	[System.Serializable]
	[CreateAssetMenuAttribute(fileName = "New Incentive List.asset", menuName = "DORNEMEX/Incentive List")]
	public class IncentiveResourceList : IdResourceList<IncentiveInfo, IIncentiveInfo, IncentiveId> {}
}
