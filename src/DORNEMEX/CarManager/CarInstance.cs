/*
 * Places a car's visual model each time a wheel compression value arrives. The model sits at its
 * default offset, plus a random shake that grows with speed, plus, for valid leagues, a vertical
 * lift that tracks compression. Start subscribes to physics car packets, whose alpha turns clip
 * transparency on the car's blender on or off. It also subscribes to pit damage repairs, which
 * reset the blend shapes when the car index matches. SetIndex must run before Start so that the
 * packet subscription and the repair check use the right car.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Utility;
using DORNEMEX.Types;

namespace DORNEMEX.CarManager {
	public class CarInstance : MonoBehaviour, IWheelCompressionHandler
	{
		private MaterialManager<MeshRenderer> m_mat_manager;
		private CarBlender m_cb;
		private Renderer[] m_renderers;

		private bool m_use_clip_transparency = false;

		private const float COMPRESSION_THRESHOLD = 0.03f;
		private const float MAX_SHAKE = 0.008f;

		private Vector3 m_default_pos;
		private float m_compression_fixup_y = 0f;
		private bool m_allow_compression_fixup = true;
		private bool m_use_dash_factor = false;
		private int m_car_idx = -1;

		private Rigidbody m_rbody;

		private bool m_do_compression_fixup = true;

		public void UpdateModelOffset(Vector3 model_offset) {
			m_default_pos = model_offset;
		}

		public void SetPaintjob(ICarAppearance appearance) {
			if (m_mat_manager == null) {
				m_mat_manager = new MaterialManager<MeshRenderer>(gameObject);
			}

			m_mat_manager.SwapTexture("Body", appearance.paintjob);
			m_mat_manager.SwapTexture("Body", appearance.matmap, "_MatMap");
		}

		//------------------------------------------------------------------------------------
		//
		// IWheelCompressionHandler
		//
		//------------------------------------------------------------------------------------
		void IWheelCompressionHandler.UpdateWheelCompression(float compression) {
			Vector3 pos_fixup = Vector3.zero;

			if (m_allow_compression_fixup) {
				// Compression below 0.125 counts as contact, and only compression above
				// COMPRESSION_THRESHOLD becomes the target lift.
				bool wheel_in_contact = compression < 0.125f;
				if (m_do_compression_fixup && wheel_in_contact) {
					float uncompressed =
						DORNEMEXMath.Max(0f, compression - COMPRESSION_THRESHOLD);

					// The lift jumps straight up to a larger target but moves down toward a
					// smaller one through Interpolate with factor 0.0025, snapping to zero below
					// 0.0001. Example: compression 0.08 gives a target of 0.05; if compression
					// then falls to 0.03, the target is 0 and the lift eases down from 0.05.
					if (uncompressed > m_compression_fixup_y) {
						m_compression_fixup_y = uncompressed;
					} else {
						m_compression_fixup_y = DORNEMEXMath.Interpolate(m_compression_fixup_y, uncompressed, 0.0025f);

						if (m_compression_fixup_y < 0.0001f) {
							m_compression_fixup_y = 0f;
						}
					}

					if (m_compression_fixup_y > 0f) {
						pos_fixup.y = m_compression_fixup_y;
					}
				}
			}

			// The position is rebuilt from m_default_pos every call, so shake and lift never add
			// up across frames.
			transform.localPosition = m_default_pos + get_shake() + pos_fixup;
		}

		public void DoCompressionFixup(bool b) {
			m_do_compression_fixup = b;
			// Clearing the stored lift keeps an old offset from coming back when the lift is
			// turned on again.
			m_compression_fixup_y = 0f;
		}

		public void UseDashVibrationFactor(bool b) {
			m_use_dash_factor = b;
		}

		public void SetIndex(int idx) {
			m_car_idx = idx;
		}

		private void set_transparent(bool b) {
			// The early return confines the renderer pass and the blender call to real changes of
			// state.
			if (b == m_use_clip_transparency) {
				return;
			}

			if (m_cb == null) {
				m_cb = GetComponentInChildren<CarBlender>(true);
			}

			if (m_renderers == null) {
				m_renderers = GetComponentsInChildren<Renderer>(true);
			}

			m_use_clip_transparency = b;

			// Only renderers named Shadow_Body are toggled here; they are hidden while the car is
			// transparent.
			foreach (Renderer r in m_renderers) {
				if (r.name == "Shadow_Body") {
					r.enabled = !m_use_clip_transparency;
				}
			}

			// The rest will not be rendered
			m_cb.SetTransparent(m_use_clip_transparency);
		}

		private void cb_damage_repaired(int car_idx) {
			if (car_idx != m_car_idx) {
				return;
			}

			if (m_cb == null) {
				m_cb = GetComponentInChildren<CarBlender>(true);
			}

			m_cb.ResetBlends();
		}
		
		private void Start() {
			DORNEMEXPhysXProvider.GetGlobal().AddNewCarPacketNotification(
				m_car_idx, new DORNEMEXPhysXProvider.NewCarPacketNotification_f(notify_new_car_packet));
			// The default offset is captured here, so an UpdateModelOffset call made before Start
			// is overwritten.
			m_default_pos = transform.localPosition;

			LeagueType league = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			// Only cars of a valid league get the compression lift.
			if (!LeagueManager.IsValidLeague(league)) {
				m_allow_compression_fixup = false;
			}

			var pitTasksProvider = DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider();
			pitTasksProvider.DamageRepaired += cb_damage_repaired;
		}

		private Vector3 get_shake() {
			Vector3 shake = Vector3.zero;

			if (m_rbody == null) {
				m_rbody = GetComponentInParent<Rigidbody>();
			}

			// Example: at 50 units/s the scale is 0.0025, or 0.001 with the dash factor.
			// insideUnitSphere never exceeds length 1, so the MAX_SHAKE clamp matters only above
			// 160 units/s (400 with the dash factor). The y flip means the shake only pushes the
			// model downward.
			float scale = (m_rbody.velocity.magnitude * (m_use_dash_factor ? 0.00002f : 0.00005f));
			shake = Vector3.ClampMagnitude(Random.insideUnitSphere * scale, MAX_SHAKE);
			if (shake.y > 0f) {
				shake.y *= -1f;
			}

			return shake;
		}

		private void OnDestroy() {
			m_mat_manager.DestroyMaterials();
		}

		private void notify_new_car_packet(PhysType.LCarPacket p) {
			// Any alpha below 1 makes the car clip-transparent.
			set_transparent(p.alpha < 1f);
		}
	}
}
