/*
 * Runs one live pit stop animation for a player. Init reveals the children that PitAnimFactory
 * hid, switches the player's viewport to the animation camera, hides the real car and listens to
 * the finish notifier. AdjustSpeed rescales every child animator so the longest clip ends with the
 * pit stop, leaving out the pause time that NotifyPause tracks. Terminate restores the camera and
 * the car before destroying the object.
 */
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using Overlay;
using PhysType;
using RaceCameras;
using System;
using UnityEngine;

namespace PitAnim {
	public class PitAnimInstance : MonoBehaviour, IPitAnimInstance {
		private PitAnimFinishedNotifier m_fn = null;
		private int m_viewport_idx = 0;
		private Camera m_anim_cam = null;
		private int m_player_car_idx = 0;
		private GameObject m_real_car = null;
		private bool m_cam_is_overridden = false;

		// At the time of posting, we can't guarantee the item of the same name will be the last to finish.
		private Action m_external_anim_over_delegate = null;

		private float m_time_spent_paused = 0f;
		/// <summary>
		/// A value of -1 means not paused; otherwise it holds the Time.time when the pause began.
		/// </summary>
		private float m_time_at_pause = -1f;

		bool m_is_alive = true;

		void IPitAnimInstance.Init( int player_idx ) {
			m_viewport_idx = OverlayHelper.GetDefaultViewportForPlayer( player_idx );
			DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

			// Ensure properly wired up.
			for ( int idx = 0; idx < transform.childCount; ++idx ) {
				var object_of_interest = transform.GetChild( idx ).gameObject;
				object_of_interest.SetActive( true );
			}

			m_anim_cam = GetComponentInChildren<Camera>();
			RaceCameraPackage.Instance.BeginOverride( m_viewport_idx, m_anim_cam, true, false );
			m_cam_is_overridden = true;

			m_fn = GetComponentInChildren<PitAnimFinishedNotifier>();
			m_fn.e_AnimationOver += cb_animation_over;

			m_player_car_idx = gm.GetPlayerCar( player_idx );
			m_real_car = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject( m_player_car_idx );
			set_real_car_visible( false );
		}

		void IPitAnimInstance.NotifyPause( bool pause ) {
			if ( !pause ) {
				if ( m_time_at_pause > 0f ) {
					// Adds the paused span; for example, pausing at 10 s and resuming at 13 s adds
					// 3 s.
					m_time_spent_paused += Time.time - m_time_at_pause;
				}
				m_time_at_pause = -1f;
			} else {
				m_time_at_pause = Time.time;
			}

			var animators = GetComponentsInChildren<Animator>();
			for ( int i = 0; i < animators.Length; ++i ) {
				animators[ i ].enabled = !pause;
			}
		}

		void IPitAnimInstance.AdjustSpeed( LCarPitStopStatus ps_status, float start_time ) {
			float time_elapsed = Time.time - m_time_spent_paused - start_time;

			float longest_length = 0f;

			// Length of the longest animation
			Animator anim = m_fn.GetComponent<Animator>();
			RuntimeAnimatorController rtgm_controller = anim.runtimeAnimatorController;
			for ( int idx = 0; idx < rtgm_controller.animationClips.Length; ++idx ) {
				float length = rtgm_controller.animationClips[ idx ].length;
				longest_length = longest_length < length ? length : longest_length;
			}

			float baseline_desired_length = longest_length;
			// pit_duration is the pit time capped at the longest clip length.
			float pit_duration = ps_status.total_pit_time >= baseline_desired_length ? longest_length : ps_status.total_pit_time;

			Animator[] animators = GetComponentsInChildren<Animator>();
			float desired_remaining_time = ( longest_length - time_elapsed );
			// For example, a 20 s longest clip, 5 s elapsed and a 10 s pit time give 15 / 10 =
			// 1.5, so the remaining 15 s of clips play out in 10 s.
			float new_animation_speed = desired_remaining_time / pit_duration;

			for ( int anim_idx = 0; anim_idx < animators.Length; anim_idx++ ) {
				animators[ anim_idx ].speed = new_animation_speed;
			}
		}

		void IPitAnimInstance.RegisterAnimOverCallback( Action anim_over ) {
			m_external_anim_over_delegate += anim_over;
		}

		void IPitAnimInstance.Terminate() {
			// The camera and car are restored before the alive check, and the check prevents a
			// second Destroy.
			deactivate_camera_override();

			if ( m_is_alive ) {
				Destroy( gameObject );
			}
		}

		void OnDestroy() {
			m_is_alive = false;
		}

		void cb_animation_over() {
			if ( m_external_anim_over_delegate != null ) {
				// The delegate is cleared after it runs, so registered callbacks fire at most
				// once.
				m_external_anim_over_delegate();
				m_external_anim_over_delegate = null;
			}
		}

		void deactivate_camera_override() {
			set_real_car_visible( true );

			// The flag and the instance check keep EndOverride from running twice or after the
			// camera package is gone.
			if ( m_cam_is_overridden && RaceCameraPackage.isInstantiated ) {
				RaceCameraPackage.Instance.EndOverride( m_viewport_idx );
				m_cam_is_overridden = false;
			}
		}

		private void set_real_car_visible( bool vis ) {
			if ( m_real_car == null ) { return; }

			var car_instance = m_real_car.GetComponentInChildren<CarInstancePlayer>();
			car_instance.SetVisibility( CarInstancePlayer.VIS_REQUESTOR.PIT_ANIM, vis );
		}
	}
}
