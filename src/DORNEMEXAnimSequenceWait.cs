/*
 * Pauses an animation sequence for a set time: Init clears the skip flag, Animate runs a per-frame
 * poll on the shared coroutine runner and waits on it, and SkipToEnd sets the flag that ends the
 * poll early.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.Utility.Coroutines;

/// <summary>
///  Waits a number of seconds, or until skipped.
/// </summary>
class DORNEMEXAnimSequenceWait : IAnimatableSequenceBlock
{
	private DORNEMEXAnimator m_anim;
	private bool launch_as_a_coroutine;
	
	float wait_time;
	bool m_skip_to_end;

	public DORNEMEXAnimSequenceWait(float seconds_to_wait)
	{
		wait_time = seconds_to_wait;
	}
	
	private float get_time_passed(float start_time)
	{
		float now = Time.time;
		float diff = now - start_time;
		return diff;
	}
	
	private IEnumerator wait_for_seconds()
	{
		float start_time = Time.time;
		
		// The flag is checked before each yield, so a skip ends the wait without another frame,
		// while a zero wait still yields once.
		do {
			if (m_skip_to_end)
				break;
			yield return null;
		} while(get_time_passed(start_time) < wait_time );
	}
	
	public void Init()
	{
		m_skip_to_end = false;
	}
	
	public IEnumerator Animate()
	{
		yield return DORNEMEXCoroutine.StartCoroutine(wait_for_seconds());
	}
	
	public void SkipToEnd()
	{
		m_skip_to_end = true;
	}
}
