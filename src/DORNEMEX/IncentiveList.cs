/*
 * Binds the incentive resource asset to IdDataList, so IncentiveInfo items are found by
 * IncentiveId.
 */
using UnityEngine;

namespace DORNEMEX
{
	public class IncentiveList : IdDataList<IncentiveResourceList, IncentiveInfo, IIncentiveInfo, IncentiveId>, IIncentiveList
	{
		public IncentiveList(IncentiveResourceList irl) : base(irl)
		{
		}
	}
}
