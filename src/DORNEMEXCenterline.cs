/*
 * Keeps a polyline in this object's local space and turns it into centerline nodes, each with a
 * width. Points come in and go out in world space, and the stored list is converted each way
 * through the transform, so moving the object moves the whole line. CreateLinePoints takes the
 * midpoints of neighbouring input points. For each pair of midpoints it emits a node at their
 * center, whose width is twice the horizontal distance from the shared input point to the line
 * through the two midpoints. CreateNodeArray flattens those nodes to x/z pairs. The list must
 * exist, through Awake or StartEditing, before any other call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class DORNEMEXCenterline : MonoBehaviour {
	
	[System.Serializable]
	public class LinePoint {
		public Vector3 p;
		public float width;
		public LinePoint(Vector3 _p, float w) {
			p = _p;
			width = w;
		}
	}

	/// <summary>
	/// Stored in local coordinates; every public setter converts with xform_to_local and every
	/// reader converts back with xform_to_world.
	/// </summary>
	[SerializeField] private List<Vector3> m_p;

	private static bool ShouldPostprocessToConstantWidth() {
		return false;
	}
	
	/// <summary>
	/// Ignores height, so the widths are measured in the ground plane.
	/// </summary>
	private static float distance_2d(Vector3 a, Vector3 b) {
		return new Vector3(a.x-b.x, 0, a.z-b.z).magnitude;
	}

	private void maybe_create_list() {
		if (m_p == null) {
			m_p = new List<Vector3>();
		}
	}

	private void Awake() {
		maybe_create_list();
	}

	public void StartEditing() {
		maybe_create_list();
	}

	/// <summary>
	/// Returns null for fewer than two points, and an empty array for exactly two, since nodes
	/// start at i == 2; n points give n - 2 nodes.
	/// </summary>
	public LinePoint[] CreateLinePoints() {
		if (m_p.Count < 2) {
			return null;
		}
		List<LinePoint> lp = new List<LinePoint>(m_p.Count);
		Vector3 last_q = new Vector3(0f, 0f, 0f); // to silence compiler see http://answers.unity3d.com/questions/600240/consider-using-a-default-value-for-local-variable.html ... the compiler is worried because I'm "unsafely" accessing a garbage initialized variable, but this is not the case

		for(int i=1;i<m_p.Count;i++) {
			// Midpoint of segment i-1..i, in world space.
			Vector3 q = xform_to_world((m_p[i-1] + m_p[i]) * 0.5f);
			if (i > 1) {
                Vector3 center = (q + last_q) * 0.5f;

				Vector3 v0 = q - last_q;
				Vector3 v1 = xform_to_world(m_p[i-1]) - last_q;
				// Projects the shared corner onto the line between the two midpoints. Example with
				// identity transform and points (0,0,0), (2,0,2), (4,0,0): midpoints (1,0,1) and
				// (3,0,1), v1 = (1,0,1), proj_dist = 1, final_p = (2,0,1), distance to the corner
				// (2,0,2) is 1, so the node at (2,0,1) gets width 2.
				float proj_dist = Vector3.Dot(v0.normalized, v1);
				Vector3 final_p = last_q + v0.normalized * proj_dist;
				float dist_to_center = distance_2d(final_p, xform_to_world(m_p[i-1])) * 2;
				
				lp.Add(new LinePoint(center, dist_to_center));
			}
			last_q = q;
		}

		if (ShouldPostprocessToConstantWidth()) {
			// remove pinches so that we have constant width
			float min_width = float.MaxValue;
			for(int i=0;i<lp.Count;i++) {
				min_width = DORNEMEXMath.Min(lp[i].width, min_width);
			}


			Vector3 last_q2 = lp[lp.Count-1].p;

			for (int i = 0; i < lp.Count; i++) {
				Vector3 rel = (lp[i].p - last_q2);
				Vector3 dir = new Vector3(-rel.z, 0, rel.x).normalized;

				float diff = lp[i].width - min_width;
				last_q2 = lp[i].p;
                lp[i].p = lp[i].p + dir * diff * 0.5f;
				lp[i].width = min_width;
			}
		}

		return lp.ToArray();
	}

	/// <summary>
	/// Converts nodes to 2D: world x becomes p.x and world z becomes p.y, so height is dropped;
	/// returns null in the same cases as CreateLinePoints.
	/// </summary>
	public NHostData.CenterLineNode[] CreateNodeArray() {
		LinePoint[] lp = CreateLinePoints();
		if (lp == null) {
			return null;
		}
		
		NHostData.CenterLineNode[] ret = new NHostData.CenterLineNode[lp.Length];
		for (int i = 0; i < lp.Length; i++) {
			ret[i] = new NHostData.CenterLineNode();
			ret[i].p.x = lp[i].p.x;
			ret[i].p.y = lp[i].p.z;
			ret[i].width = lp[i].width;
		}

		return ret;
	}
	
	private Vector3 xform_to_local(Vector3 v) {
		return transform.InverseTransformPoint(v);
	}

	private Vector3 xform_to_world(Vector3 v) {
		return transform.TransformPoint(v);
	}
	
	public void InsertPoint(int idx, Vector3 v) {
		m_p.Insert(idx, xform_to_local(v));
	}
	public void ClearPoints() {
		m_p.Clear();
	}
	/// <summary>
	/// Returns the index of the new point, which is the last one.
	/// </summary>
	public int AddPoint(Vector3 v) {
		m_p.Add(xform_to_local(v));
		return m_p.Count-1;
	}
	public void SetPoint(int idx, Vector3 v) {
		m_p[idx] = xform_to_local(v);
	}
	public void RemovePoint(int idx) {
		m_p.RemoveAt(idx);
	}
	/// <summary>
	/// Returns a fresh world-space copy, so changing it does not change the stored points.
	/// </summary>
	public ReadOnlyCollection<Vector3> GetPointList() {
		List<Vector3> v = new List<Vector3>(m_p.Count);
		for(int i=0;i<m_p.Count;i++) {
			v.Add(xform_to_world(m_p[i]));
		}
		return v.AsReadOnly();
	}

	public void ReducePointCount() {
		List<Vector3> pts = new List<Vector3>(m_p.Count/2);
		// keep two of every four points
		for(int i=0;i<m_p.Count;i++) {
			// Drops indices whose value mod 4 is 0 or 1. For eight points, only 2, 3, 6 and 7
			// survive, so the first two points are always lost.
			if ((i & 0x3) < 2) {
				continue;
			}
			pts.Add(m_p[i]);
		}

		m_p = pts;
	}
}
