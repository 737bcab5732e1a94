/*
 * Runs the pit-crew animations for one player's pit stop. Init registers for pause, subscribes to
 * race-mode restart and caution-skip events, and starts the update coroutine. The coroutine first
 * tries the tasks animation, falling back to the damage animation, then polls the physics pit-stop
 * status each frame and reacts to changes. Terminate, an Inactive status or either event ends the
 * loop. The coroutine then releases the forced camera, waits a frame, tears down both animations
 * and subscriptions, and sets the flag that IsFinished reports.
 */
using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using Overlay;
using RaceCameras;
using UnityEngine;

namespace PitAnim
{
	public class PitAnimController : IPauseListener
	{
		private int m_player_idx;

		private int m_viewport_idx;

		private Vector3 m_pit_location;

		private GameObject m_anim_attach;

		private IPitAnimInstance m_task_anim;

		private IPitAnimInstance m_damage_anim;

		private float m_task_anim_start_time;

		private bool m_should_update = true;

		private bool m_should_play_damage_anim_after_pit_tasks;

		private bool m_is_finished;

		public void Init(int player_idx, GameObject anim_attach, Vector3 pit_stall_location)
		{
			m_player_idx = player_idx;
			m_anim_attach = anim_attach;
			m_pit_location = pit_stall_location;
			DORNEMEXPauseController.GetGlobal().Register(this);
			DORNEMEXGameMaster global = DORNEMEXGameMaster.GetGlobal();
			global.RestartNewRaceModeEvent += restart_new_race_mode;
			global.CautionSkipped += caution_skipped;
			m_viewport_idx = OverlayHelper.GetDefaultViewportForPlayer(player_idx);
			DORNEMEXCoroutine.StartCoroutine(update());
		}

		/// <summary>
		/// True only while a tasks animation object exists; tasks_anim_over and clean_up clear it.
		/// </summary>
		public bool IsPlayingTasksAnimation()
		{
			return m_task_anim != null;
		}

		public bool IsFinished()
		{
			return m_is_finished;
		}

		public void Terminate()
		{
			m_should_update = false;
		}

		void IPauseListener.NotifyPauseStatus(bool pause)
		{
			if (m_task_anim != null)
			{
				m_task_anim.NotifyPause(pause);
			}
			if (m_damage_anim != null)
			{
				m_damage_anim.NotifyPause(pause);
			}
		}

		private IEnumerator update()
		{
			CPitTasksProvider ptp = DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider();
			NHostData.PitTasks tasks;
			ptp.Get(out tasks, m_player_idx);
			if (!start_pit_task_animation(tasks.tires, tasks.fuel))
			{
				start_damage_animation();
			}
			// Because status starts at Inactive, an initial Inactive reading is not a change. The
			// status-driven stop therefore happens only after some other status has been seen and
			// Inactive then returns.
			PhysType.PitStopStatus status = PhysType.PitStopStatus.Inactive;
			debug_log("START!");
			debug_log("Tasks: TIRES[" + tasks.tires + "] FUEL[" + tasks.fuel + "] DAMAGE[" + tasks.damage + "]");
			while (m_should_update)
			{
				DORNEMEXGameMaster mgm = DORNEMEXGameMaster.TryGlobal();
				if (mgm != null)
				{
					PhysType.LCarPitStopStatus ps_status;
					PhysDLL.LMPhysicsGetPitStopStatus(out ps_status, mgm.GetPlayerCar(m_player_idx));
					// Statuses act only on transitions, so AdjustSpeed runs once when PitTasks is
					// entered, not on every frame.
					if (ps_status.status != status)
					{
						status = ps_status.status;
						handle_status_change(ps_status);
					}
				}
				yield return null;
			}
			// Without a game master, the camera release and its extra frame are skipped and
			// clean_up runs at once.
			DORNEMEXGameMaster global = DORNEMEXGameMaster.TryGlobal();
			if (global != null)
			{
				DORNEMEXGameMaster.GetGlobal().UnforceCamera(m_viewport_idx, DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
				yield return null;
			}
			clean_up();
			debug_log("FINISHED!");
		}

		private void handle_status_change(PhysType.LCarPitStopStatus ps_status)
		{
			if (!m_should_update)
			{
				return;
			}
			PhysType.PitStopStatus status = ps_status.status;
			debug_log("Status: " + status);
			switch (status)
			{
			case PhysType.PitStopStatus.Inactive:
				m_should_update = false;
				break;
			case PhysType.PitStopStatus.PitTasks:
				maybe_adjust_task_anim_speed(ps_status);
				break;
			case PhysType.PitStopStatus.DamageRepair:
			case PhysType.PitStopStatus.Penalty:
				maybe_play_damage_animation();
				break;
			}
		}

		private void maybe_adjust_task_anim_speed(PhysType.LCarPitStopStatus ps_status)
		{
			if (m_task_anim != null)
			{
				m_task_anim.AdjustSpeed(ps_status, m_task_anim_start_time);
			}
		}

		/// <summary>
		/// Only one damage animation plays. While a tasks animation runs, the request is deferred
		/// and picked up by tasks_anim_over.
		/// </summary>
		private void maybe_play_damage_animation()
		{
			if (m_damage_anim != null)
			{
				return;
			}
			if (m_task_anim == null)
			{
				start_damage_animation();
				return;
			}
			m_should_play_damage_anim_after_pit_tasks = true;
		}

		/// <summary>
		/// Callback that the tasks animation fires when done. It starts any deferred damage
		/// animation before terminating and dropping the tasks animation, so
		/// IsPlayingTasksAnimation turns false only afterwards.
		/// </summary>
		private void tasks_anim_over()
		{
			debug_log("PitTasks animation finished!");
			if (m_should_play_damage_anim_after_pit_tasks)
			{
				start_damage_animation();
			}
			m_task_anim.Terminate();
			m_task_anim = null;
		}

		/// <summary>
		/// Uses TryGlobal so teardown still completes when the pause controller or game master is
		/// already gone. IsFinished turns true only at the very end.
		/// </summary>
		private void clean_up()
		{
			if (m_task_anim != null)
			{
				m_task_anim.Terminate();
				m_task_anim = null;
			}
			if (m_damage_anim != null)
			{
				m_damage_anim.Terminate();
				m_damage_anim = null;
			}
			DORNEMEXPauseController dorneMexPauseController = DORNEMEXPauseController.TryGlobal();
			if (dorneMexPauseController != null)
			{
				dorneMexPauseController.Unregister(this);
			}
			DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.TryGlobal();
			if (dorneMexGameMaster != null)
			{
				dorneMexGameMaster.RestartNewRaceModeEvent -= restart_new_race_mode;
				dorneMexGameMaster.CautionSkipped -= caution_skipped;
			}
			m_is_finished = true;
		}

		/// <summary>
		/// Returns false, leaving the caller to start the damage animation instead, when the
		/// player's viewport camera is overridden or the factory returns no object.
		/// </summary>
		private bool start_pit_task_animation(NHostData.PitTires tires, NHostData.PitFuel fuel)
		{
			int defaultViewportForPlayer = OverlayHelper.GetDefaultViewportForPlayer(m_player_idx);
			if (BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.IsOverridden(defaultViewportForPlayer))
			{
				return false;
			}
			GameObject gameObject = BaseMonoSingleton<PitAnimFactory, PitAnimFactory>.Instance.FabricateAnimation(tires, fuel, m_player_idx);
			if (gameObject == null)
			{
				return false;
			}
			GameObject anim_attach = m_anim_attach;
			Transform transform = gameObject.transform;
			transform.SetParent(anim_attach.transform);
			ITrackInfo trackInfo = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
			// Mirrored pit boxes shift the animation by a fixed local offset from the attach
			// point.
			if (trackInfo.mirrorPitBoxes)
			{
				gameObject.transform.localPosition = new Vector3(0.63f, 0.01f, 0.06f);
			}
			else
			{
				gameObject.transform.localPosition = Vector3.zero;
			}
			gameObject.transform.localRotation = Quaternion.identity;
			m_task_anim = gameObject.GetComponent<IPitAnimInstance>();
			// The start time is kept for AdjustSpeed, which runs when the PitTasks status arrives.
			m_task_anim_start_time = Time.time;
			m_task_anim.Init(m_player_idx);
			m_task_anim.RegisterAnimOverCallback(tasks_anim_over);
			debug_log("Start pit tasks animation!");
			return true;
		}

		private void start_damage_animation()
		{
			if (m_damage_anim != null)
			{
				return;
			}
			set_damage_camera();
			int defaultViewportForPlayer = OverlayHelper.GetDefaultViewportForPlayer(m_player_idx);
			GameObject gameObject = BaseMonoSingleton<PitAnimFactory, PitAnimFactory>.Instance.FabricateRepairAnimation(defaultViewportForPlayer);
			Transform transform = gameObject.transform;
			transform.SetParent(m_anim_attach.transform);
			// After the object is placed at the pit stall in world space, rotation is reset before
			// the 1.5 forward shift, because the shift follows the object's own forward axis.
			gameObject.transform.position = m_pit_location;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.position += gameObject.transform.forward * 1.5f;
			m_damage_anim = gameObject.GetComponent<IPitAnimInstance>();
			m_damage_anim.Init(defaultViewportForPlayer);
			debug_log("Start damage animation!");
		}

		private void set_damage_camera()
		{
			int defaultViewportForPlayer = OverlayHelper.GetDefaultViewportForPlayer(m_player_idx);
			DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.TryGlobal();
			if (dorneMexGameMaster != null)
			{
				VIEW_MODE mode = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetMode();
				// The camera type depends on whether the view is split, and no camera is forced
				// without a game master.
				PhysType.CameraTypeEnum newType = (mode != VIEW_MODE.SPLIT) ? PhysType.CameraTypeEnum.PIT_SPLIT_RIGHT : PhysType.CameraTypeEnum.PIT_SINGLE;
				DORNEMEXGameMaster.GetGlobal().ForceCamera(defaultViewportForPlayer, newType);
			}
		}

		/// <summary>
		/// Both event handlers only clear the flag. The coroutine notices on its next frame and
		/// does the teardown.
		/// </summary>
		private void restart_new_race_mode(PhysType.RaceMode rm)
		{
			m_should_update = false;
		}

		private void caution_skipped()
		{
			m_should_update = false;
		}

		private void debug_log(string log)
		{
		}
	}
}
