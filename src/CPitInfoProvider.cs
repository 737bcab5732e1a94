/// <summary>
/// Pit and rolling start answers for the physics library, from the track's tweaked "AI" and
/// "Physics" track info, its centerline and the field's size. A value the track data leaves out is 0.
/// </summary>
public class CPitInfoProvider : NHostData.IPitInfoProvider
{
	IValueTable m_ai;
	IValueTable m_physics;
	NHostData.ICenterLineProvider m_centerline;
	int m_racing_car_count;

	internal CPitInfoProvider(NHostData.ICenterLineProvider centerline, CValueFileObjectCollectionProvider coc, int racing_car_count)
	{
		m_centerline = centerline;
		m_racing_car_count = racing_car_count;
		IValueFileProvider vfp = new CValueFileProvider(coc);
		m_ai = vfp.TryTrackInfoTable("AI");
		m_physics = vfp.TryTrackInfoTable("Physics");
	}

	public void NotifyAwake()
	{
	}

	float ai_real(string key)
	{
		return m_ai != null && m_ai.HasValue(key) ? m_ai.GetReal(key) : 0f;
	}

	/// <summary>
	/// Track data pit speeds are mph; VSPitSpeedWarning turns this back into mph by dividing by 4/9.
	/// </summary>
	public float GetPitSpeed()
	{
		return ai_real("pit_speed") * 0.44444445f;
	}

	float NHostData.IPitInfoProvider.GetRestartIntercar()
	{
		return ai_real("ym_restart_intercar");
	}

	/// <summary>
	/// 3.0 for normal, 4.5 for road course logic (IPitInfoProvider): a road course is a track whose
	/// physics info has is_oval false.
	/// </summary>
	float NHostData.IPitInfoProvider.GetPitSide(int pit_number)
	{
		return m_physics != null && m_physics.HasValue("is_oval") && !m_physics.GetBool("is_oval") ? 4.5f : 3.0f;
	}

	float NHostData.IPitInfoProvider.GetFlagOffset()
	{
		return ai_real("ym_restart_offset");
	}

	/// <summary>
	/// The lap: the length of the track's centerline (pit index 0), a closed loop.
	/// </summary>
	float lap_length()
	{
		NHostData.CenterLineNode[] n = m_centerline.GetNodeArray(0);
		float len = 0f;
		for (int i = 0; n != null && i < n.Length; ++i)
		{
			CalmeNo.Point2D a = n[i].p, b = n[(i + 1) % n.Length].p;
			len += UnityEngine.Vector2.Distance(new UnityEngine.Vector2(a.x, a.y), new UnityEngine.Vector2(b.x, b.y));
		}
		return len;
	}

	/// <summary>
	/// How far the leader runs to the green: the field rolls two abreast, ym_restart_intercar
	/// between rows, behind the pace car at pit speed, and the green comes as the leader reaches the
	/// flag offset. The short intro starts the field one field length back, the pace car on the
	/// track ahead of it; the long one a lap further back, the pace car pulling out of its stall.
	/// </summary>
	float rolling_start_distance(bool is_long_intro)
	{
		float d = (m_racing_car_count + 1) / 2 * ai_real("ym_restart_intercar");
		return is_long_intro ? d + lap_length() : d;
	}

	float NHostData.IPitInfoProvider.CalcRollingStartTime(bool is_long_intro)
	{
		return rolling_start_distance(is_long_intro) / GetPitSpeed();
	}

	/// <summary>
	/// The leader's distance along the track from the start/finish line, t seconds into the rolling
	/// start.
	/// </summary>
	float NHostData.IPitInfoProvider.CalcRollingStartLon0(bool is_long_intro, float t)
	{
		return ai_real("ym_restart_offset") - rolling_start_distance(is_long_intro) + GetPitSpeed() * t;
	}

	bool NHostData.IPitInfoProvider.DoesPacecarStartOnTrack(bool is_long_intro)
	{
		return !is_long_intro;
	}
}
