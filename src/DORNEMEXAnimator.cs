/*
 * Plays one state on an Animator's base layer as an IAnimatable: Animate restarts the state and
 * polls it each frame, IsDone reports completion, and SkipToEnd jumps to the last frame and stops
 * the poll.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controls an Animator state and can be yielded on.
/// </summary>
class DORNEMEXAnimator : IAnimatable
{
	Animator m_animator;
	const int BASE_LAYER = 0;
	int m_anim_hash;
	bool m_loop;
	bool m_skip_to_end_called;

	public DORNEMEXAnimator(Animator animator, string state_name, bool loop = false)
	{
		m_animator = animator;
		m_anim_hash = Animator.StringToHash(state_name);
		m_loop = loop;
		m_skip_to_end_called = false;
	}
	
	public IEnumerator Animate()
	{
		m_skip_to_end_called = false;
		m_animator.Play(m_anim_hash, BASE_LAYER, 0);
		bool are_we_done = false;
		do 
		{
			yield return null;
			if(m_skip_to_end_called)
				break;
	
			// A destroyed animator compares equal to null in Unity, so it ends the run instead of
			// throwing; normalizedTime 1 marks one full play.
			are_we_done = m_animator == null || m_animator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= 1;
			
		} while( m_loop || !are_we_done);
	}
	
	public bool IsDone()
	{
		return !m_loop && m_animator.GetCurrentAnimatorStateInfo(BASE_LAYER).normalizedTime >= 1;
	}
	
	public void SkipToEnd()
	{
		m_skip_to_end_called = true;
		m_animator.Play(m_anim_hash, BASE_LAYER, 1);
		// Evaluating with a zero time step shows the end pose in this frame.
		if (m_animator.isActiveAndEnabled)
			m_animator.Update(0f);
	}
}
