using DORNEMEX;
using UnityEngine;

/// <summary>
/// The ghost car's recorded lap for the current league, from the DORNEMEXGhostData objects of the
/// track scene.
/// </summary>
public class DORNEMEXGhostDataProvider : NHostData.IGhostDataProvider
{
	DORNEMEXGhostData m_data;

	/// <summary>
	/// The scene's ghost data recorded in the options hub's league, or null when there is none.
	/// </summary>
	public static DORNEMEXGhostData FindGhostDataForCurrentLeague()
	{
		LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
		foreach (DORNEMEXGhostData d in Object.FindObjectsOfType<DORNEMEXGhostData>())
		{
			if (d.GetLeague() == league) return d;
		}
		return null;
	}

	public void NotifyAwake()
	{
		m_data = FindGhostDataForCurrentLeague();
	}

	/// <summary>
	/// The lap's points in world space, or null without ghost data.
	/// </summary>
	NHostData.GhostLineFrame[] NHostData.IGhostDataProvider.GetGhostLineFrames()
	{
		DORNEMEXGhostData.GhostPoint[] p = m_data != null ? m_data.GetGhostPoints() : null;
		if (p == null) return null;
		var ret = new NHostData.GhostLineFrame[p.Length];
		for (int i = 0; i < p.Length; ++i)
		{
			ret[i].p = new CalmeNo.Point3D(p[i].p);
			ret[i].v = new CalmeNo.Point3D(p[i].v);
		}
		return ret;
	}

	/// <summary>
	/// The recorded lap time, 0 without ghost data.
	/// </summary>
	public float GetGhostLineTime()
	{
		return m_data != null ? m_data.GetLapTime() : 0f;
	}
}
