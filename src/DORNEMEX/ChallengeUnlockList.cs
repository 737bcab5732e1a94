/*
 * Data list over the challenge unlock resource asset, read by the challenge unlock manager.
 */
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX
{
	public class ChallengeUnlockList : DataList< ChallengeUnlockResourceList, ChallengeUnlockInfo, IChallengeUnlockInfo >
	{
		public ChallengeUnlockList( ChallengeUnlockResourceList curl )
			: base( curl )
		{
		}
	}
}
