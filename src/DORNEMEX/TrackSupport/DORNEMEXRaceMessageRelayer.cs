using System.Collections.Generic;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.TrackSupport {
	// a restrictor class which can block the relayer passing events. when any
	// restrictor returns false to the MessagesAreAllowed() call, no messages may
	// be sent through the class. Initially, all restrictors return false on
	// MessagesAreAllowed().
	//
	// It's really useful, for example, to hold off sending start events until the
	// entire game is setup and configuration data is loaded.
	public interface IMGIRaceMessageRelayRestrictor {
		bool MessagesAreAllowed();
	}

	// a restrictor class just for lambda-based restrictors. safe to use for its intended case.
	public class GenericMessageRestrictor : IMGIRaceMessageRelayRestrictor {
		private System.Func<bool> m_are_messages_allowed_f;
		public GenericMessageRestrictor(System.Func<bool> are_messages_allowed_f) {
			m_are_messages_allowed_f = are_messages_allowed_f;
		}
		public bool MessagesAreAllowed() {
			return m_are_messages_allowed_f();
		}
	}

	public class DORNEMEXRaceMessageRelayer : MonoLazySingleton<DORNEMEXRaceMessageRelayer> {
		public enum RaceMessage {
			AWAKE,
			START,
			LATE_START,
			FIXED_UPDATE,
			UPDATE,
			LATE_UPDATE,
			GUI
		}

		private bool m_did_pre_awake;
		private bool m_did_awake;
		private bool m_did_start;
		private bool m_did_late_start;
		private GameObject m_blackscreen;

		private List<IMGIRaceMessageRelayRestrictor> m_restrictors = new List<IMGIRaceMessageRelayRestrictor>();
		private bool m_is_restricted = true;

		public event System.Action e_OnAwake;
		public event System.Action e_OnStart;
		public event System.Action e_OnLateStart;
		public event System.Action e_OnEarlyFixedUpdate;
		public event System.Action e_OnFixedUpdate;
		public event System.Action e_OnUpdate;
		public event System.Action e_OnLateUpdate;
		public event System.Action e_OnGUI;

		/// <summary>
		/// Null check covers events that have no subscribers.
		/// </summary>
		private void raise_event(System.Action a) {
			if (a != null) {
				a();
			}
		}

		private bool did_start_seq() {
			return m_did_pre_awake && m_did_awake && m_did_start && m_did_late_start;
		}

		private bool can_broadcast_start_seq() {
			// With no restrictors at all, the start sequence runs as soon as AppManager is
			// initialised.
			if (m_restrictors.Count == 0) return true;
			if (!m_is_restricted) return true;
			return false;
		}

		private bool can_broadcast() {
			// NB: if you hit this, you need to be using FocusGrabber (as in track cam demo scene)
			if (m_restrictors.Count == 0) return did_start_seq();
			if (!m_is_restricted) return did_start_seq();
			return false;
		}

		private void broadcast_message(RaceMessage msg) {
			switch (msg) {
			case RaceMessage.AWAKE:
				raise_event(e_OnAwake);
				break;
			case RaceMessage.START:
				raise_event(e_OnStart);
				break;
			case RaceMessage.LATE_START:
				raise_event(e_OnLateStart);
				break;
			case RaceMessage.FIXED_UPDATE:
				// Early fixed update subscribers always run before the normal fixed update ones in
				// the same step.
				raise_event(e_OnEarlyFixedUpdate);
				raise_event(e_OnFixedUpdate);
				break;
			case RaceMessage.UPDATE:
				raise_event(e_OnUpdate);
				break;
			case RaceMessage.LATE_UPDATE:
				raise_event(e_OnLateUpdate);
				break;
			case RaceMessage.GUI:
				raise_event(e_OnGUI);
				break;
			default:
				DORNEMEXDebug.Panic("DORNEMEXRaceMessageRelayer: unhandled message " + msg);
				break;
			}
		}

		private bool should_use_loading_indicator() {
			// this relayer is created in DORNEMEXOptionsHub. if we arent racing, don't
			// block the game minigame selection menu (which waits for the mgIO global
			// to exist -- which creates the DORNEMEXRaceMessageRelayer -- otherwise).
			return DORNEMEXOptionsHub.GlobalObjectExists();
		}

		protected override void Awake() {
			if (should_use_loading_indicator()) {
				// Pushed here and popped in the first unrestricted Update, so the loading
				// indicator covers the whole restricted period.
				LoadingIndicator.PushLoad(GetType().Name);
			}
			base.Awake();
			gameObject.name = "RaceMessageRelayer";
		}

		private void Update() {
			if (!AppManager.IsInited()) return;
			// Once every restrictor allows messages, m_is_restricted is never set back to true, so
			// later restrictor changes are ignored.
			if (m_restrictors.Count > 0 && m_is_restricted) {
				bool will_be_restricted = false;
				for (int i = 0; i < m_restrictors.Count; i++) {
					if (!m_restrictors[i].MessagesAreAllowed()) {
						will_be_restricted = true;
						break;
					}
				}
				m_is_restricted = will_be_restricted;
			}

			if (can_broadcast_start_seq()) {
				// start with a black screen at the front, and remove it in Awake (hence
				// being the first pass), then continue as normal.
				if (!m_did_pre_awake) {
					if (should_use_loading_indicator()) {
						LoadingIndicator.PopLoad(GetType().Name);
					}
					// The black screen stays until some subscriber calls KillBlackScreen.
					m_blackscreen = DORNEMEXPhysicsPrefabWarehouse.InstantiateBlackScreen();
					m_did_pre_awake = true;
					return;
				}

				if (!m_did_awake) {
					broadcast_message(RaceMessage.AWAKE);
					m_did_awake = true;
					return;
				}
				if (!m_did_start) {
					broadcast_message(RaceMessage.START);
					m_did_start = true;
					return;
				}
				if (!m_did_late_start) {
					broadcast_message(RaceMessage.LATE_START);
					m_did_late_start = true;
					return;
				}
			}

			if (can_broadcast()) {
				broadcast_message(RaceMessage.UPDATE);
			}
		}

		private void FixedUpdate() {
			if (can_broadcast()) {
				broadcast_message(RaceMessage.FIXED_UPDATE);
			}
		}

		private void LateUpdate() {
			if (can_broadcast()) {
				broadcast_message(RaceMessage.LATE_UPDATE);
			}
		}

		private void OnGUI() {
			if (can_broadcast()) {
				broadcast_message(RaceMessage.GUI);
			}
		}

		protected override void OnDestroy() {
			// Clears all subscribers so destroyed listeners are not kept alive or called through a
			// stale relayer.
			ClearEvents();
			base.OnDestroy();
		}

		public static void TryAddRestrictor(IMGIRaceMessageRelayRestrictor restrictor) {
			// If we are quitting the game, this may not have been initialized, so no
			// need to log warnings at that time.
			if (IsInstantiated) {
				// Restrictors are never removed, so one that is destroyed stays in the list.
				Instance.m_restrictors.Add(restrictor);
			}
		}

		public void KillBlackScreen() {
			if (m_blackscreen != null) {
				GameObject.Destroy(m_blackscreen);
				m_blackscreen = null;
			}
		}

		public void ClearEvents() {
			e_OnAwake = null;
			e_OnStart = null;
			e_OnLateStart = null;
			e_OnEarlyFixedUpdate = null;
			e_OnFixedUpdate = null;
			e_OnUpdate = null;
			e_OnLateUpdate = null;
			e_OnGUI = null;
		}
	}
}
