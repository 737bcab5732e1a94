/// <summary>
/// Pit and rolling start answers for the physics library, from the track's tweaked "AI" and
/// "Physics" track info. A value the track data leaves out is 0: nothing in the code gives another.
/// </summary>
public class CPitInfoProvider : NHostData.IPitInfoProvider
{
	IValueTable m_ai;
	IValueTable m_physics;

	internal CPitInfoProvider(NHostData.ICenterLineProvider centerline, CValueFileObjectCollectionProvider coc, int racing_car_count)
	{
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

	// Nothing in the code gives the rolling start's timing or where the pace car starts: plain 0 and false.
	float NHostData.IPitInfoProvider.CalcRollingStartTime(bool is_long_intro)
	{
		return 0f;
	}

	float NHostData.IPitInfoProvider.CalcRollingStartLon0(bool is_long_intro, float t)
	{
		return 0f;
	}

	bool NHostData.IPitInfoProvider.DoesPacecarStartOnTrack(bool is_long_intro)
	{
		return false;
	}
}
