using DORNEMEX.NG;
using UnityEngine;
using System.Text;

namespace DORNEMEX.GameState {
    public class NetLobby : INetLobby {
        public NetLobby(NetGameSessionInfo info) {
            m_data = info;
            // The timeout snapshot is taken at construction, so the countdown runs from when this
            // lobby info was received.
            m_timeout = new TimeoutData(info.timeoutValue, info.timeoutState, info.state);
        }

        public NetGameId id { get { return m_data.id; } }
        public LeagueType league { get { return m_data.league; } }
        public PhysType.StageConfiguration stageCfg { get { return m_data.stageCfg; } }
        public string platformSessionId { get { return m_data.platformSessionId; } }
        public string platformCorrelationId { get { return m_data.platformCorrelationId; } }

        public string debug_name { get { return m_data.id._id; } }
        public TrackSettingsConfig.RaceLengthType raceLength { get { return m_data.raceLength; } }
        public TrackSettingsConfig.WearFactorType wearFactor { get { return m_data.wearFactor; } }
        public TrackSettingsConfig.FlagSettingsType flagSetting { get { return m_data.flagSetting; } }
        public int numLaps { get { return m_data.numLaps; } }

        public int curPlayers { get { return m_data.curPlayers; } }
        public int maxPlayers { get { return m_data.maxPlayers; } }
        public string friendlyStatus { get { return m_data.friendlyState; } }
        public NetGameSessionState status { get { return m_data.state; } }

        public EventId eventId { get { return m_data.eventId; } }
        public EventSetId eventSetId { get { return m_data.eventSetId; } }

        public NetGameSessionType sessionType { get { return m_data.sessionType; } }
        public string masterName { get { return m_data.masterName; } }
        public bool masterIsVerified { get { return m_data.masterIsVerified; } }
        public bool sessionIsPrivate { get { return m_data.sessionIsPrivate; } }

        public bool forceSimPhysics { get { return m_data.forceSimPhysics; } }
        public bool allowCustomSetups { get { return m_data.allowCustomSetups; } }

        public bool enableChat { get { return m_data.enableChat; } }
        public bool enableAI { get { return m_data.enableAI; } }

        public string drivingBackwardsRule { get { return m_data.drivingBackwardsRule; } }

        public string masterUserId { get { return m_data.masterUserId; } }

        public string roundId { get { return m_data.roundId; } }

        public string lobbyTimeoutString {
			get {
				return m_timeout.GetLobbyTimeString(friendlyStatus);
			}
        }

        NetLobby.TimeoutData m_timeout;
        NetGameSessionInfo m_data;

		/// <summary>
		/// The server gives milliseconds, stored as seconds. The countdown subtracts real time
		/// since the snapshot, so it keeps running while the game is paused.
		/// </summary>
		struct TimeoutData {
			float m_value;
			NetGameTimeoutState m_state;
			NetGameSessionState m_session_state;
			float m_refresh_t;

			public TimeoutData(int value, NetGameTimeoutState state, NetGameSessionState session_state) {
				m_value = (float)value * 0.001f;
				m_state = state;
				m_session_state = session_state;
				m_refresh_t = now();
			}

			static float now() {
				return Time.realtimeSinceStartup;
			}

			/// <summary>
			/// Returns -1 for no limit or unknown, 0 once expired, and otherwise the remaining
			/// seconds clamped at 0.
			/// </summary>
			public float GetTimeRemaining() {
				switch( m_state ) {
					case NetGameTimeoutState.EXPIRED:
					return 0.0f;
					case NetGameTimeoutState.INVALID:
					case NetGameTimeoutState.UNKNOWN:
					case NetGameTimeoutState.INFINITE:
					return -1.0f;
					case NetGameTimeoutState.COUNTING:
					float elapsed = now() - m_refresh_t;
					float left = Mathf.Max( 0.0f, m_value - elapsed );
					return left;
					default:
					return -1.0f;
				}
			}


			/// <summary>
			/// Only a LOBBY state shows a clock. LOAD_AND_SYNC shows nothing, and any other state
			/// shows the server's friendly text.
			/// </summary>
			public string GetLobbyTimeString(string friendlyStatus) {
				// note: this assumes that only the master lobby member has the clock differential in effect (clock==0 for the others and UNKNOWN or whatever)
				if (m_session_state == NetGameSessionState.LOAD_AND_SYNC) {
					return string.Empty;
				}

				// a note for the session_state:
				// this is an implicit, hackish way of doing things in that we're using the session state to control the clock
				// there may be a few scenarios in which state is not LOBBY or LOAD_AND_SYNC, but we still want to show it, and the clock is broken.
				// this includes disconnects in game, or possibly disconnects in lobby.
				// error handling isn't well defined at ALL at the point of writing, but we would want confirmation of error messages in game given the outcome, if any.
				if (m_session_state != NetGameSessionState.LOBBY) {
					return friendlyStatus;
				}

				// lobby scenario
				switch( m_state ) {
					case NetGameTimeoutState.UNKNOWN:
						case NetGameTimeoutState.INVALID:
						return string.Empty;
					case NetGameTimeoutState.EXPIRED:
						return string.Empty;
					case NetGameTimeoutState.INFINITE:
						return "Waiting";
					default:
					float remain = GetTimeRemaining();
					StringBuilder sb = new StringBuilder(64);
					// Shows minutes, then seconds padded to two digits. For example, 125.7 s left
					// shows 2:05.
					sb.AppendFormat("{0}:{1}", ((int)remain / 60).ToString(), ((int)remain % 60).ToString("D2"));
					return sb.ToString();
				}
			}
		}
    }
}
