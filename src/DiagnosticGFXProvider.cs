/*
 * Collects the triangles and spheres the physics library reports through its diagnostic interface
 * and draws them as wire gizmos when RenderGizmos is called. Shapes pile up across calls until
 * Clear empties both lists, so each render draws every shape added since the last Clear.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug shapes drawn by the physics library, kept until it clears them and shown as gizmos.
/// </summary>
public class DiagnosticGFXProvider : NHostData.IDiagnosticGFXProvider
{
	struct Triangle
	{
		public Color color;
		public Vector3 a, b, c;
	}

	struct Sphere
	{
		public Color color;
		public Vector3 center;
		public float rad;
	}

	List<Triangle> m_triangles = new List<Triangle>();
	List<Sphere> m_spheres = new List<Sphere>();

	void NHostData.IDiagnosticGFXProvider.AddTriangle(int argb_color, CalmeNo.Point3D a, CalmeNo.Point3D b, CalmeNo.Point3D c)
	{
		// The int colour is cast to uint in the default unchecked context, which keeps its bits,
		// so a negative int still carries its top alpha byte.
		m_triangles.Add(new Triangle { color = DORNEMEXUtil.MakeColor32((uint)argb_color), a = a.Convert(), b = b.Convert(), c = c.Convert() });
	}

	void NHostData.IDiagnosticGFXProvider.AddSphere(int argb_color, CalmeNo.Point3D center, float rad)
	{
		m_spheres.Add(new Sphere { color = DORNEMEXUtil.MakeColor32((uint)argb_color), center = center.Convert(), rad = rad });
	}

	void NHostData.IDiagnosticGFXProvider.Clear()
	{
		m_triangles.Clear();
		m_spheres.Clear();
	}

	public void RenderGizmos()
	{
		// Each triangle is drawn as its three edges only, with no fill.
		foreach (Triangle t in m_triangles)
		{
			Gizmos.color = t.color;
			Gizmos.DrawLine(t.a, t.b);
			Gizmos.DrawLine(t.b, t.c);
			Gizmos.DrawLine(t.c, t.a);
		}
		foreach (Sphere s in m_spheres)
		{
			Gizmos.color = s.color;
			Gizmos.DrawWireSphere(s.center, s.rad);
		}
	}
}
