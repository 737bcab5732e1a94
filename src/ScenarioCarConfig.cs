using System;
using UnityEngine;
using DORNEMEX;
using CalmeNo;

/// <summary>
/// "I make global writes"
/// 
/// This structure ships your scenario config to the physics system as the very last step.
/// </summary>
[System.Serializable]
public struct ScenarioCarConfig
{
    // start location.
    public ScenarioStartLocation ss_loc;
    /// <summary>
    /// Filled from the object's position only when the start location is SSL_RAW.
    /// </summary>
    private Point3D              raw_loc; // @not exposed
    
    // start orientation. If we are given a start orientation but need a start velocity, we assume velocity should
    // be colinear to it.
    public ScenarioStartOrientation ss_or;
    private Point3D              raw_or; // @not exposed
    
    // start velocity
    public ScenarioStartVelocity    ss_v0;
    public float                 v0;
    
    // lap count
    public int                   lap;

    public void UpdateFromUnityObject(MonoBehaviour b)
    {
        if (ss_loc == ScenarioStartLocation.SSL_RAW)
            raw_loc = new Point3D(b.transform.position);

        // The forward vector is used as a direction, not a rotation.
        if (ss_or == ScenarioStartOrientation.SSO_RAW)
            raw_or = new Point3D(b.transform.forward);

        // Keeps the private fields counted as used; they are read only when the struct goes to
        // physics.
        Util.Ignore(raw_loc); Util.Ignore(raw_or);
    }

    public void SetDefaults()
    {
        // Zeroed until UpdateFromUnityObject fills them from the object's transform.
        raw_loc = raw_or = new Point3D(0f, 0f, 0f);
        v0 = 0f;
        lap = 0;
        ss_loc = ScenarioStartLocation.SSL_RAW;             // unity object pos
        ss_or = ScenarioStartOrientation.SSO_CENTERLINE;    // trackdb geometry
        ss_v0 = ScenarioStartVelocity.SSV_V0_PLUS_RACINGLINE;// track db geometry
    }
}
