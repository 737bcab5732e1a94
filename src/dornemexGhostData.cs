using UnityEngine;
using System.Collections.Generic;
using DORNEMEX;

/// <summary>
/// Stored ghost lap; points are held relative to this transform so moving the object moves the
/// ghost with it.
/// </summary>
public class DORNEMEXGhostData : MonoBehaviour
{
  [System.Serializable]
  public class GhostPoint
  {
    public GhostPoint(Vector3 loc, Vector3 vel)
    {
      p = loc;
      v = vel;
    }

    public void XFormToLocal(Transform t)
    {
      p = t.InverseTransformPoint(p);
      v = t.InverseTransformVector(v);
    }

    public void XFormToWorld(Transform t)
    {
      p = t.TransformPoint(p);
      v = t.TransformVector(v);
    }

    public Vector3 p; //position
    public Vector3 v; //velocity

    // Cloning convenience method
    public GhostPoint Clone()
    {
      return new GhostPoint(p, v);
    }
  }

  public delegate void f_NewRecordedData();
  public event f_NewRecordedData NewRecordedData;

  public void SetPoints(DORNEMEXGhostData.GhostPoint[] p)
  {
    // Input array and its points are not modified; each point is cloned before being made local.
    m_p = new List<DORNEMEXGhostData.GhostPoint>(p.Length);
    //make a deep copy
    //link it to our transform so that if we are moved and the ghost car is still running, we don't jump
    for (int i = 0; i < p.Length; ++i)
    {
      DORNEMEXGhostData.GhostPoint g = p[i].Clone();
      g.XFormToLocal(transform);
      m_p.Add(g);
    }
  }

  public void SetLeague( LeagueType league )
  {
    m_league = league;
  }

  public void SetData(DORNEMEXGhostData.GhostPoint[] p, float laptime, LeagueType league)
  {
    SetPoints(p);
    m_laptime = laptime;
    m_league = league;
  }

  /// <summary>
  /// Compute the lap time of the recorded data.
  /// </summary>
  public float CalculateLapTime()
  {
    // Loop starts from the last point, so the closing segment last-to-first is included, closing
    // the lap. Throws on an empty list; a pair with zero average speed gives infinity or NaN.
    float lap_time_est = 0f;
    
    // Compute the actual lap time of the recorded data.
    GhostPoint gp = m_p[m_p.Count - 1];
    for (int i = 0; i < m_p.Count; ++i)
    {
      GhostPoint gp2 = m_p[i];
      float distance = (gp2.p - gp.p).magnitude;
      float average_speed = (gp2.v.magnitude + gp.v.magnitude) / 2f;
      // Divide distance by average speed to get time taken to get from gp to gp2.
      lap_time_est += distance / average_speed;
      gp = gp2;
    }

    return lap_time_est;
  }
  
  /// <summary>
  /// Recalculate the lap time.
  /// </summary>
  public void SetLapTimeToCalculatedValue()
  {
    m_laptime = CalculateLapTime();
  }

  public void NotifyRecordedData(DORNEMEXGhostData.GhostPoint[] p, float laptime, LeagueType league)
  {
    SetData(p, laptime, league);
    if (NewRecordedData != null) {
      NewRecordedData();
    }
  }

  public DORNEMEXGhostData.GhostPoint[] GetGhostPoints()
  {
    // Empty or unset data returns null rather than an empty array.
    if (m_p == null || m_p.Count == 0)
    {
      return null;
    }

    //return a worldspace copy
    DORNEMEXGhostData.GhostPoint[] array = new DORNEMEXGhostData.GhostPoint[m_p.Count];
    for (int i = 0; i < m_p.Count; ++i)
    {
      array[i] = m_p[i].Clone();
      array[i].XFormToWorld(transform);
    }

    return array;
  }

  public float GetLapTime()
  {
    return m_laptime;
  }

  public LeagueType GetLeague()
  {
    return m_league;
  }

  [SerializeField]
  private List<GhostPoint> m_p;

  [SerializeField]
  private float m_laptime;

  [SerializeField]
  private LeagueType m_league;
}
