/*
 * Drives depth of field on the viewport 0 race camera during replays when the player's settings
 * allow it. Startup subscribes to replay status and camera changes only when the setting is on. A
 * replay start enables the effect and adds a per-frame update that focuses on the focus car or
 * clears focus, and a replay end disables it and runs shutdown.
 */
using DORNEMEX.GameState;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Globals;

namespace DORNEMEX.Platform.PC
{
	public class PCReplayCameraEffects : IPlatformReplayCameraEffects
	{
		void IPlatformReplayCameraEffects.Startup()
		{
			// Cache the val
			m_enable_depth_of_field = false;
			Settings.Data settdata = GSProxy.playerState.GetSettingsData();
			// Any value other than Off counts as enabled.
			m_enable_depth_of_field = !(settdata.replayDepthOfFieldEnabled == (int)OptionsEnum.Off);

			if(m_enable_depth_of_field)
			{
				m_rc = DORNEMEXReplayController.GetGlobal();
				m_rc.StatusListener += cb_replay_status;

				m_pxp = DORNEMEXPhysXProvider.GetGlobal();

				DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();
				game_master.CameraChangedEvent += cb_cam_change_event;

				m_phys_cam = get_camera();
				m_phys_cam_beautify = m_phys_cam.GetComponent<BeautifyEffect.Beautify>();
			}
		}

		void IPlatformReplayCameraEffects.Shutdown()
		{
			shutdown();
		}

		private void cb_replay_status(bool is_replay)
		{
			m_is_replay = is_replay;

			if(m_is_replay)
			{
				enable_depth_of_field(m_enable_depth_of_field);
				BaseMonoSingleton<MessageRelay, MessageRelay>.Instance.e_OnUpdate += cb_update_camera_state;
			}
			else
			{
				enable_depth_of_field(false);
				// Because shutdown also removes the replay status listener, later replays get no
				// depth of field until Startup is called again.
				shutdown();
			}
		}

		private void cb_cam_change_event(int viewport, PhysType.CameraTypeEnum cam_type)
		{
			// Depth of field is shown only for the TV camera; any other camera type switches it
			// off.
			if(cam_type == PhysType.CameraTypeEnum.CAMERA_TV)
			{
				enable_depth_of_field(m_enable_depth_of_field);
			}
			else
			{
				enable_depth_of_field(false);
			}
		}

		private void enable_depth_of_field(bool b)
		{
			if(m_phys_cam_beautify != null)
			{
				m_phys_cam_beautify.depthOfField = b;
			}
		}

		private void cb_update_camera_state()
		{
			if(!m_is_replay)
			{
				return;
			}

			PhysType.TVCamInfo info;
			PhysDLL.CameraGetTVCamInfo(out info, VIEWPORT_IDX);

			// A frame flagged to be ignored clears the focus target instead of tracking the car.
			if(info.ignore_frame)
			{
				set_focus_mode(FOCUS_MODE.NOTARGET);
			}
			else
			{
				set_focus_mode(FOCUS_MODE.TARGET);
			}
		}

		private void shutdown()
		{
			BaseMonoSingleton<MessageRelay, MessageRelay>.Instance.e_OnUpdate -= cb_update_camera_state;

			// TryGlobal is used here, unlike Startup, so shutdown still completes when no game
			// master exists.
			DORNEMEXGameMaster game_master = DORNEMEXGameMaster.TryGlobal();
			if(game_master != null)
			{
				game_master.CameraChangedEvent -= cb_cam_change_event;
			}

			if(m_rc != null)
			{
				m_rc.StatusListener -= cb_replay_status;
			}

			m_rc = null;
			m_pxp = null;

			m_phys_cam = null;
			m_phys_cam_beautify = null;
			// Resetting to NOTARGET means the first TARGET frame of the next replay reconfigures
			// focus instead of being skipped as unchanged.
			m_focus_mode = FOCUS_MODE.NOTARGET;
			m_is_replay = false;
		}

		private void set_focus_mode(FOCUS_MODE m)
		{
			// Returns early when the mode is unchanged, so focus is reconfigured only on
			// transitions rather than every frame.
			if(m_focus_mode == m)
			{
				return;
			}

			m_focus_mode = m;
			if(m_focus_mode == FOCUS_MODE.NOTARGET)
			{
				configure_no_target_mode();
			}
			else
			{
				configure_target_mode();
			}
		}

		private void configure_no_target_mode()
		{
			if(m_phys_cam_beautify != null)
			{
				m_phys_cam_beautify.depthOfFieldTargetFocus = null;
			}
		}

		private void configure_target_mode()
		{
			var game_master = DORNEMEXGameMaster.TryGlobal();

			if(game_master == null)
			{
				return;
			}

			int car_id = game_master.GetFocusCar(VIEWPORT_IDX);
			Rigidbody car_rb = m_pxp.GetRigidBody(car_id);

			if(m_phys_cam_beautify != null)
			{
				m_phys_cam_beautify.depthOfFieldTargetFocus = car_rb.transform;
			}
		}

		private Camera get_camera()
		{
			return RaceCameras.RaceCameraPackage.Instance.GetCamera(VIEWPORT_IDX);
		}

		private DORNEMEXReplayController m_rc;
		private DORNEMEXPhysXProvider m_pxp;
		private Camera m_phys_cam;
		private BeautifyEffect.Beautify m_phys_cam_beautify;
		private bool m_is_replay;

		private enum FOCUS_MODE
		{
			TARGET,
			NOTARGET
		};
		private FOCUS_MODE m_focus_mode = FOCUS_MODE.NOTARGET;

		private bool m_enable_depth_of_field;

		private const int VIEWPORT_IDX = 0;
	}
}
