using System.Collections.Generic;
using CalmeNo;
using NHostData;
using UnityEngine;

/// <summary>
/// Track geometry from the scene, read once on awake: the centerlines (one per pit index, in
/// name order), the start/finish line and the pace car's stall. World x/z map to the physics
/// library's x/y. A track scene without such objects gives no nodes and zero points.
/// </summary>
public class DORNEMEXCenterlineProvider : ICenterLineProvider
{
	List<CenterLineNode[]> m_nodes = new List<CenterLineNode[]>();
	Segment2D m_sf_line;
	Point2D m_pacecar_loc;
	Point2D m_pacecar_or;

	static Point2D xz(Vector3 v)
	{
		return new Point2D(v.x, v.z);
	}

	public void NotifyAwake()
	{
		List<DORNEMEXCenterline> lines = new List<DORNEMEXCenterline>(Object.FindObjectsOfType<DORNEMEXCenterline>());
		lines.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		m_nodes.Clear();
		foreach (DORNEMEXCenterline l in lines) m_nodes.Add(l.CreateNodeArray());

		MGISFLine sf = Object.FindObjectOfType<MGISFLine>();
		if (sf != null)
		{
			m_sf_line.a = xz(sf.GetA());
			m_sf_line.b = xz(sf.GetB());
		}

		DORNEMEXPitStalls stalls = Object.FindObjectOfType<DORNEMEXPitStalls>();
		DORNEMEXPitStalls.PitStall pace = stalls != null ? stalls.GetPaceCarStall() : null;
		if (pace != null)
		{
			m_pacecar_loc = xz(pace.position);
			m_pacecar_or = xz(pace.forward);
		}
	}

	CenterLineNode[] ICenterLineProvider.GetNodeArray(int pit_idx)
	{
		return pit_idx >= 0 && pit_idx < m_nodes.Count ? m_nodes[pit_idx] : null;
	}

	void ICenterLineProvider.GetSFLine(out Segment2D line)
	{
		line = m_sf_line;
	}

	void ICenterLineProvider.GetPacecarInfo(out Point2D loc, out Point2D orientation, out int pit_idx)
	{
		loc = m_pacecar_loc;
		orientation = m_pacecar_or;
		pit_idx = 0;
	}

	/// <summary>
	/// The scene holds no pit wall objects: every wall is the zero segment.
	/// </summary>
	void ICenterLineProvider.GetPitWall(out Segment2D wall, int pit_idx, EPitWallType wall_type)
	{
		wall = new Segment2D();
	}
}
