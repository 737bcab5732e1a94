using PhysType;
using System;
using UnityEngine;

namespace PitAnim {
	public class DamageOnlyAnimInstance : MonoBehaviour, IPitAnimInstance {
		bool m_is_alive = true;

		void IPitAnimInstance.Init( int player_idx ) { }

		void IPitAnimInstance.AdjustSpeed( LCarPitStopStatus ps_status, float start_time ) { }

		void IPitAnimInstance.RegisterAnimOverCallback( Action anim_over ) { }

		/// <summary>
		/// The alive flag, cleared in OnDestroy, keeps Terminate from destroying an object Unity
		/// has already torn down.
		/// </summary>
		void IPitAnimInstance.Terminate() {
			if ( m_is_alive ) {
				UnityEngine.Object.Destroy( gameObject );
			}
		}

		void IPitAnimInstance.NotifyPause( bool pause ) {
			var animators = GetComponentsInChildren<Animator>();
			for ( int i = 0; i < animators.Length; ++i ) {
				animators[ i ].enabled = !pause;
			}
		}

		void OnDestroy() {
			m_is_alive = false;
		}
	}
}
