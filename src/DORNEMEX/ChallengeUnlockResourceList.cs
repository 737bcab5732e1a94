/*
 * Editor-created asset listing challenge unlock entries, which the challenge unlock list wraps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "New Challenge Unlock List.asset", menuName = "DORNEMEX/Challenge Unlock List")]
	public class ChallengeUnlockResourceList : ResourceList< ChallengeUnlockInfo, IChallengeUnlockInfo >
	{
	}
}
