/// <summary>
/// Pit and rolling start answers for the physics library, from the track's tweaked "AI" and
/// "Physics" track info and the length of the track's centerline (pit index 0). Pit speeds in the
/// track data are mph; the library takes mph * 4/9.
/// </summary>
public class CPitInfoProvider : NHostData.IPitInfoProvider
{
	const float MPH_TO_PHYS = 0.44444445f;
	const float DEFAULT_RESTART_INTERCAR = 8.0f;

	NHostData.ICenterLineProvider m_centerline;
	IValueTable m_ai;
	IValueTable m_physics;
	int m_racing_car_count;
	float m_track_length;

	internal CPitInfoProvider(NHostData.ICenterLineProvider centerline, CValueFileObjectCollectionProvider coc, int racing_car_count)
	{
		m_centerline = centerline;
		IValueFileProvider vfp = new CValueFileProvider(coc);
		m_ai = vfp.TryTrackInfoTable("AI");
		m_physics = vfp.TryTrackInfoTable("Physics");
		m_racing_car_count = racing_car_count;
	}

	/// <summary>
	/// Measures the closed centerline; with no centerline the length stays 0.
	/// </summary>
	public void NotifyAwake()
	{
		NHostData.CenterLineNode[] n = m_centerline.GetNodeArray(0);
		m_track_length = 0f;
		for (int i = 0; n != null && i < n.Length; ++i)
		{
			CalmeNo.Point2D a = n[i].p, b = n[(i + 1) % n.Length].p;
			m_track_length += (float)System.Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
		}
	}

	float ai_real(string key, float dflt)
	{
		return m_ai != null && m_ai.HasValue(key) ? m_ai.GetReal(key) : dflt;
	}

	bool is_oval()
	{
		return m_physics == null || !m_physics.HasValue("is_oval") || m_physics.GetBool("is_oval");
	}

	public float GetPitSpeed()
	{
		return ai_real("pit_speed", 0f) * MPH_TO_PHYS;
	}

	float NHostData.IPitInfoProvider.GetRestartIntercar()
	{
		return ai_real("ym_restart_intercar", DEFAULT_RESTART_INTERCAR);
	}

	/// <summary>
	/// 3.0 on ovals, 4.5 on road courses, on the side the track data gives for the pit lane (pit_side
	/// for pit 0, pit_side_2 for pit 1, right when unset).
	/// </summary>
	float NHostData.IPitInfoProvider.GetPitSide(int pit_number)
	{
		float side = ai_real(pit_number == 0 ? "pit_side" : "pit_side_2", 1f) < 0f ? -1f : 1f;
		return side * (is_oval() ? 3.0f : 4.5f);
	}

	/// <summary>
	/// The pace laps (two for the long intro, one otherwise) plus the field's length, two wide, at
	/// pit speed; 0 when the pit speed is unknown.
	/// </summary>
	public float CalcRollingStartTime(bool is_long_intro)
	{
		float v = GetPitSpeed();
		if (v <= 0f) return 0f;
		int laps = is_long_intro ? 2 : 1;
		float field = (m_racing_car_count + 1) / 2 * ((NHostData.IPitInfoProvider)this).GetRestartIntercar();
		return (laps * m_track_length + field) / v;
	}

	/// <summary>
	/// The leader's distance along the track at time t of the rolling start: negative before the
	/// green, 0 when it is due.
	/// </summary>
	float NHostData.IPitInfoProvider.CalcRollingStartLon0(bool is_long_intro, float t)
	{
		return GetPitSpeed() * (t - CalcRollingStartTime(is_long_intro));
	}

	float NHostData.IPitInfoProvider.GetFlagOffset()
	{
		return ai_real("ym_restart_offset", 0f);
	}

	/// <summary>
	/// The long intro brings the pace car out of the pits; the short one starts it on the track.
	/// </summary>
	bool NHostData.IPitInfoProvider.DoesPacecarStartOnTrack(bool is_long_intro)
	{
		return !is_long_intro;
	}
}
