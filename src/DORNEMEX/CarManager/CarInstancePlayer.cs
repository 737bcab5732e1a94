/*
 * Each frame, chooses which parts of a player's car are drawn, based on the camera type in that
 * player's default viewport. A first-person camera shows only the cockpit, a bumper camera shows
 * the shell without wheels, and any other camera shows the shell and wheels. Every visibility
 * request must be true for any of these to show. The same camera type also sets the shake factor
 * and turns the compression lift on or off in the sibling CarInstance. SetCockpit and SetCarNumber
 * are expected to be called before Start.
 */
using UnityEngine;
using System.Collections;
using Overlay;
using DORNEMEX;

namespace DORNEMEX.CarManager {
	public class CarInstancePlayer : MonoBehaviour {
		public enum VIS_REQUESTOR {
			PIT_ANIM,
			MAX
		}

		private enum VIS_MODE {
			DASH,
			BUMPER,
			NORMAL,
			MAX
		}

		/// <summary>
		/// One flag per VIS_REQUESTOR; a single false flag hides cockpit, shell and wheels
		/// together.
		/// </summary>
		private bool[] m_vis_requests;

		private GameObject m_cockpit;
		private int m_car_number;	// car index
		private CarInstance m_ci;

		// Shell stuff
		private LODGroup m_lod_group;

		private static VIS_MODE get_vis_mode(PhysType.CameraTypeEnum cam_type) {
			switch (cam_type) {
				case PhysType.CameraTypeEnum.CAMERA_FIRST:
					return VIS_MODE.DASH;

				case  PhysType.CameraTypeEnum.CAMERA_BUMPER:
					return  VIS_MODE.BUMPER;

				default:
					return VIS_MODE.NORMAL;
			}
		}

		public void SetCockpit(GameObject o) {
			m_cockpit = o;
		}

		public void SetVisibility(VIS_REQUESTOR r, bool vis) {
			m_vis_requests[(int)r] = vis;
		}

		public void SetCarNumber(int c) {
			m_car_number = c;
		}

		private IEnumerator Start() {
			m_ci = GetComponent<CarInstance>();

			// The array is created only here, so a SetVisibility call made before Start throws
			// NullReferenceException.
			m_vis_requests = new bool[(int)VIS_REQUESTOR.MAX];
			for (int i = 0; i < m_vis_requests.Length; ++i) {
				m_vis_requests[i] = true;
			}

			// After one frame the cockpit is switched on for a single frame and then off; Update
			// also sets it every frame from the camera mode.
			yield return null;

			set_cockpit_vis(true);

			// This needs to be instanteous - no more bouncing csar...
			yield return null;

			set_cockpit_vis(false);
		}
	
		private void Update() {
			DORNEMEXGameMaster global = DORNEMEXGameMaster.TryGlobal();
			// While TryGlobal returns null, visibility is left as it is.
			if (global != null) {
				int viewport = OverlayHelper.GetDefaultViewportForPlayer(global.GetPlayerIndex(m_car_number));
				update_vis_for_viewport(viewport);
			}
		}

		private void set_cockpit_vis(bool vis) {
			m_cockpit.SetActive(vis);
		}

		private void set_shell_vis(bool vis) {
			// We have complicated LODs on some cars now so we need to 
			// hide the whole thing to avoid culling
			if (m_lod_group == null) {
				m_lod_group = GetComponentInChildren<LODGroup>();
			}

			// With an LOD group, the whole object is toggled. Without one, renderers are toggled
			// under each direct child whose name contains neither Cockpit nor Mirror, so the
			// cockpit and mirrors keep their state.
			if (m_lod_group != null) {
				m_lod_group.gameObject.SetActive(vis);
			} else {
				// There are no hierarchy changes just renderer changes
				int child_count = transform.childCount;
				for (int i = 0; i < child_count; ++i) {
					GameObject go = transform.GetChild(i).gameObject;
					if (go.name.Contains("Cockpit") || go.name.Contains("Mirror")) {
						continue;
					}

					Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
					foreach (var r in renderers) {
						r.enabled = vis;
					}
				}
			}
		}

		private void set_wheels_vis(bool vis) {
			// The new wheel graphics system doesn't require enable/disable
			// But we need this to still handle the wheel (driven by the physics)
			// visibility based on the cockpit
			DORNEMEXWheelDrawer.SetWheelsVisible(vis, m_car_number);
		}

		private bool is_visible() {
			for (int i = 0; i < m_vis_requests.Length; ++i) {
				if (!m_vis_requests[i]) {
					return false;
				}
			}

			return true;
		}

		private void predraw_per_viewport(bool this_car_is_focused, 
			PhysType.CameraTypeEnum cam_type) {

			VIS_MODE mode = get_vis_mode(cam_type);
			m_ci.UseDashVibrationFactor(mode == VIS_MODE.DASH);
			// The compression lift runs only for the normal camera; for dash and bumper views it
			// is switched off and cleared.
			m_ci.DoCompressionFixup(mode == VIS_MODE.NORMAL);

			bool vis = is_visible();

			set_cockpit_vis((mode == VIS_MODE.DASH) && vis);
			set_shell_vis((mode != VIS_MODE.DASH) && vis);
			set_wheels_vis((mode == VIS_MODE.NORMAL) && vis);
		}

		private void update_vis_for_viewport(int cur_viewport_idx) {
			DORNEMEXGameMaster global_mgm = DORNEMEXGameMaster.GetGlobal();

			int car_being_watched =
				global_mgm.GetFocusCar(cur_viewport_idx);
			bool focused = (car_being_watched == m_car_number);
			
			predraw_per_viewport(focused, global_mgm.GetCameraTypeFromPhysMessage(cur_viewport_idx));
		}
	} // CarInstancePlayer
}
