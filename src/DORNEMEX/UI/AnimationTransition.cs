/*
 * Runs screen transitions through an Animator. Start hashes the state and trigger names once, and
 * each transition fires its trigger, then waits until layer 0 is in the target state.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
	public class	AnimationTransition: ATransition
	{
		public Animator		m_anime;

		TransitionInfo		m_trans_on;
		TransitionInfo		m_trans_off;




		protected override void		Start()
		{
			m_trans_on = new TransitionInfo( "Idle", "transitionOn" );
			m_trans_off = new TransitionInfo( "End", "transitionOff" );

			base.Start();
		}


		IEnumerator		do_transition( TransitionInfo ti )
		{
			m_anime.SetTrigger( ti.trigger_id );

            // Skips one frame before checking, so the trigger has had an Animator update in which
            // to take effect.
            yield return null;

            // Polls once per frame with no timeout, so if the target state is never reached the
            // coroutine never ends.
            while ( m_anime.GetCurrentAnimatorStateInfo( 0 ).shortNameHash != ti.target_state_id )
            {
				yield return null;
			}
		}


		protected override IEnumerator		KickoffTransitionOn()
		{
			yield return StartCoroutine( do_transition( m_trans_on ) );
		}


		protected override IEnumerator		KickoffTransitionOff()
		{
			yield return StartCoroutine( do_transition( m_trans_off ) );
		}




		struct TransitionInfo
		{
			public int		target_state_id;
			public int		trigger_id;

			public TransitionInfo( string target_state, string trigger )
			{
				target_state_id = Animator.StringToHash( target_state );
				trigger_id = Animator.StringToHash( trigger );
			}
		}
	}
}
