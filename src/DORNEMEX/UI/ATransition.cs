/*
 * Base for components that show or hide a screen: callers yield on TransitionOn or TransitionOff,
 * which ends when the subclass's Kickoff coroutine ends.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
	[DisallowMultipleComponent]
	public	abstract class ATransition: MonoBehaviour
	{
		virtual protected void		Start()
		{
		}

		virtual public IEnumerator		TransitionOn()
		{
			yield return StartCoroutine( KickoffTransitionOn() );
		}

		virtual public IEnumerator		TransitionOff()
		{
			yield return StartCoroutine( KickoffTransitionOff() );
		}

		abstract protected IEnumerator	KickoffTransitionOn();
		abstract protected IEnumerator	KickoffTransitionOff();
	}
}
