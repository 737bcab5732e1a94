using UnityEngine;

//+
// This Unity Component has no specific function, except for marking a collision surface with
// a specific type.
//-

#pragma warning disable 672

public class DORNEMEXSurfaceType : MonoBehaviour
{
    /// <summary>
    /// Read by collision code to pick the tire friction surface type.
    /// </summary>
    [SerializeField] PhysType.SurfaceType m_surface_type;

	void Awake()
	{
    }

    public PhysType.SurfaceType GetSurfaceType()
    {
        return m_surface_type;
    }

    public void SetSurfaceType(PhysType.SurfaceType t)
    {
        m_surface_type = t;
    }
}
