using DORNEMEX;
using GameState = DORNEMEX.GameState;
/// <summary>
/// Nudges Time.timeScale so this machine's physics tick count stays in step with remote players.
/// </summary>
internal class TimeWarp
{
	const float NTSC_FREQ = 59.94006f;
	const float NTSC_DURATION = 1 / 59.94006f;
	float m_elapsed;
	bool m_enabled;

	public TimeWarp()
	{
		// Decided once at construction; a net game created later leaves this disabled.
		m_enabled = is_apparently_multiplayer();
		m_elapsed = 0;
		set_timescale(0, 1.0f);
	}

	static GameState.INetGameModel get_ng()
	{
		return GameState.GSProxy.gameState.GetNetGameModel();
	}

	static bool is_apparently_multiplayer()
	{
		return get_ng() != null;
	}

	static GameState.INetGameConnection get_connection()
	{
		var ng = get_ng();
		if (ng == null) return null;
		return ng.Connection();
	}

	static bool be_verbose()
	{
		return true;
	}

	static void set_timescale(int error, float f)
	{
		// Writes are skipped when the scale is already within 1e-5, so repeated equal calls cost
		// nothing.
		if (DORNEMEXMath.Abs(UnityEngine.Time.timeScale - f) < 0.00001f)
			return;
		UnityEngine.Time.timeScale = f;
		if (be_verbose() && DORNEMEXMath.iAbs(error) > 1)
		{
		}
	}

	const int MAX_TOLERABLE_TICK_ERROR = 30;

	public void NotifyFixedUpdate()
	{
		if (!m_enabled)
			return;
		m_elapsed += UnityEngine.Time.fixedDeltaTime;
		// Checks run about every 5 seconds of fixed time.
		if (m_elapsed < 5)
			return;
		m_elapsed = 0;
		var conn = get_connection();
		if (conn == null)
			return;
		// get physics error in ticks
		int error = PhysDLL.MultiGetPhysicsTickError();
		// half of the 2-way latency
		int lat = conn.GetLat2Way() / 2;
		// convert lat to ticks
		float delta = lat * 0.05994006f;
		// remove ticks due to latency
		error -= (int)delta;
		if (error == 0)
		{
			// nothing needs to be done; informative
			set_timescale(error, 1.0f);
			return;
		}
		if (DORNEMEXMath.iAbs(error) > MAX_TOLERABLE_TICK_ERROR)
		{
			// we have failed to synchronize with our remote opponents
			get_ng().Disconnect(GameState.DisconnectReason.HorrificSynchronization);
		}
		// ticks expected over the 5 second interval
		float target_freq = 299.70032f - error;
		// Example: error 10 gives 289.7 / 299.7 = 0.967, which is then bounded to 0.98.
		float ts = target_freq / 299.70032f;
		// The scale stays within ±2%, so large errors take several intervals to correct.
		ts = DORNEMEXMath.Bound(ts, 0.98f, 1.02f);
		// This still runs after Disconnect is requested.
		set_timescale(error, ts);
	}
}
