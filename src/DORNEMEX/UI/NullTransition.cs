/*
 * No-op transition: both directions finish at once, so screens without one take the same path.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
	public class	NullTransition: ATransition
	{
		protected override IEnumerator		KickoffTransitionOn()
		{
			yield break;
		}


		protected override IEnumerator		KickoffTransitionOff()
		{
			yield break;
		}
	}
}
