/*
 * Scene components that describe broadcast-style cameras for the physics host. MGITVCamOrigin
 * turns its horizontal position and group into origin data. MGITVCamera checks its serialized
 * settings and packs its transform, field of view, optional boom end and flags into camera data.
 * It resolves its origin to an index through a callback that the caller supplies.
 */
using UnityEngine;

using CalmeNo;
using NHostData;

public class MGITVCamOrigin : MonoBehaviour
{
    [SerializeField] TVCamGroup m_group;

    public TVCamOriginData CreateData()
    {
        // Only X and Z of the position are kept, projected onto a 2D point, and the group is
        // stored as its int value.
        return new TVCamOriginData
        {
            swap_pos = new Point2D(transform.position.x, transform.position.z),
            tvcam_group = (int)m_group,
        };
    }
}

public class MGITVCamera : MonoBehaviour
{
    public delegate int get_origin_index_f(MGITVCamOrigin o); // resolves an origin to its index in the provider's origin list

    [SerializeField] MGITVCamOrigin m_origin;
    [SerializeField] TVCameraType   m_type;
    [SerializeField] float          m_fov;

    [SerializeField] Transform m_boom;
    [SerializeField] float     m_boom_fov;

    [SerializeField] bool m_funky_fov;
    [SerializeField] bool m_shakey;
    [SerializeField] bool m_rumble;
    [SerializeField] bool m_hermite_boom;

    private void panic(string msg, params object[] o)
    {
        // Formats msg with the given arguments and prefixes it with the game object's name.
        DORNEMEXDebug.Panic("TVCamera(" + gameObject.name + "): " + string.Format(msg, o));
    }

    public void SanityCheck()
    {
        if(m_origin == null)
        {
            panic("origin is null");
        }

        // The range is inclusive, so 20 passes and 19.9 fails.
        if(m_fov < 20.0f || m_fov > 140.0f)
        {
            panic("fov is out of range");
        }

        // The boom field of view is only checked when a boom transform is assigned.
        if(m_boom != null)
        {
            if(m_boom_fov < 20.0f || m_boom_fov > 140.0f)
            {
                panic("BOOM fov is out of range");
            }
        }
    }

    public MGITVCamOrigin GetOrigin()
    {
        return m_origin;
    }

    public Transform GetBoom()
    {
        return m_boom;
    }

    public TVCamData CreateData(get_origin_index_f get_origin_index)
    {
        TVCamData data;
        data = new TVCamData();

        // The caller decides which list the index refers to; a negative result means the origin
        // was not found.
        data.origin = get_origin_index(m_origin);

        if(data.origin < 0)
        {
            panic("Can't get origin index");
        }

        data.cam_type = (int)  m_type;
        data.pt       = new Point3D(transform.position);
        data.rot      = new Quat   (transform.rotation);

        data.fov      =            m_fov;

        data.is_boom  = m_boom != null;

        if(m_boom != null)
        {
            data.boom_end_pt  = new Point3D(m_boom.position);
            data.boom_end_rot = new Quat   (m_boom.rotation);
            data.boom_end_fov =            m_boom_fov;
        }
        else
        {
            // Without a boom, the end pose copies the start pose, so any boom move stays in place.
            data.boom_end_pt  = data.pt;
            data.boom_end_rot = data.rot;
            data.boom_end_fov = data.fov;
        }

        data.funky_fov    = m_funky_fov;
        data.shakey       = m_shakey;
        data.rumble       = m_rumble;
        data.hermite_boom = m_hermite_boom;

        return data;
    }
}
