/*
 * Builds the TV camera tables that the physics host reads through ITVCamProvider. The constructor
 * collects every MGITVCamOrigin and MGITVCamera under the scene root named "MGITVCams", validates
 * them, and stores the data from each one beside its game object name. List positions serve as
 * indices for GetData, GetOrigin and each camera's origin field. NotifyOnGUI reads the active
 * camera index from PhysDLL and shows that camera's name, so it needs GUI context.
 */
using System.Collections.Generic;
using System;
using NHostData;
using UnityEngine;
using CalmeNo;
using PhysType;

public class TVCamProvider : NHostData.ITVCamProvider
{
    class NamePair<T>
    {
        public string name;
        public T data;

        public NamePair(string name, T data)
        {
            this.name = name;
            this.data = data;
        }
    }

    /// <summary>
    /// Names are kept only for the on-screen label in NotifyOnGUI.
    /// </summary>
    List<NamePair<TVCamData>> m_data;
    List<NamePair<TVCamOriginData>> m_origin;

    // There is a lot of N^2 going on here but all linear scans should be in the ~1-300 element range, regardless.
    public TVCamProvider()
    {
        m_data   = new List<NamePair<TVCamData>>(32);
        m_origin = new List<NamePair<TVCamOriginData>>(32);

        var origin = find_objects_with_component<MGITVCamOrigin>();
        var cam    = find_objects_with_component<MGITVCamera>();

        // If either kind of component is missing, both tables stay empty and every lookup returns
        // false.
        if(origin.Count == 0 || cam.Count == 0)
        {
            return;
        }

        // Validation runs before any data is built.
        sanity_check_camdata(cam, origin);

        for(int i=0; i<cam.Count; ++i)
        {
            // The lookup matches by reference against the same origin list that later fills
            // m_origin in order, so the index stored in a camera points at the matching m_origin
            // entry. For example, a camera on the third origin found stores 2.
            var nd = new NamePair<TVCamData>(cam[i].name, cam[i].CreateData(
                    (MGITVCamOrigin o) => origin.FindIndex(p => p == o)
                ));

            m_data.Add(nd);
        }

        for(int i=0; i<origin.Count; ++i)
        {
            var od = new NamePair<TVCamOriginData>(origin[i].name,           origin[i].CreateData());
            m_origin.Add(od);
        }
    }

    static void add_objects_with_component<T>(Transform parent, List<T> l)
    where T:MonoBehaviour
    {
        // The object itself is checked before its children, so results come in depth-first
        // pre-order of the hierarchy.
        var comp = parent.GetComponent<T>();
        if(comp != null) { l.Add(comp); }

        for(int i=0; i<parent.childCount; ++i)
        {
            add_objects_with_component<T>(parent.GetChild(i), l);
        }
    }

    static List<T> find_objects_with_component<T>()
    where T:MonoBehaviour
    {
        var l = new List<T>(32);

		// Only objects under this named root are searched; if the root is absent, the list comes
		// back empty.
		var root = GameObject.Find("MGITVCams");

        if(root != null)
        {
            add_objects_with_component<T>(root.transform, l);
        }

        return l;
    }

    // ITVCamProvider IMPLEMENTATION

    bool NHostData.ITVCamProvider.GetOrigin(out TVCamOriginData dst, int idx)
    {
        // An index past the end returns false and gives default data.
        bool ret = idx < m_origin.Count;
        dst = ret ? m_origin[idx].data : new TVCamOriginData();
        return ret;
    }

    bool NHostData.ITVCamProvider.GetData(out TVCamData dst, int idx)
    {
        bool ret = idx < m_data.Count;
        dst = ret ? m_data[idx].data : new TVCamData();
        return ret;
    }

    private void sanity_check_camdata(List<MGITVCamera> cam, List<MGITVCamOrigin> origin)
    {
        // 2. Make sure each cam has a valid, non-null origin
        for(int i=0; i<cam.Count; ++i)
        {
            cam[i].SanityCheck();

            int j = origin.FindIndex(p => p == cam[i].GetOrigin());
            DORNEMEXDebug.Assert(j >= 0);
        }

        // 3. Each origin must have cameras attached to it
        for(int i=0; i<origin.Count; ++i)
        {
            var found = false;

            for(int j=0; j<cam.Count; ++j)
            {
                if(cam[j].GetOrigin() == origin[i])
                {
                    found = true;
                    break;
                }
            }

            if(!found)
            {
                DORNEMEXDebug.Panic("MGITVCamOrigin(" + origin[i] + ") is never used.");
            }
        }
    }

    public void NotifyOnGUI(bool is_tv_cam_active)
    {
        UnityEngine.GUI.contentColor = UnityEngine.Color.black;

        if(is_tv_cam_active)
        {
            PhysType.TVCamInfo tvcam1;
            // Queries TV camera slot 0 only.
            PhysDLL.CameraGetTVCamInfo(out tvcam1, 0);

            // The native index is range-checked before it is used to find a name.
            if(tvcam1.active_camera_index >= 0 && tvcam1.active_camera_index < m_data.Count)
            {
                GUILayout.Label("Current TV Cam: " + m_data[tvcam1.active_camera_index].name);
            }
            else
            {
                GUILayout.Label("TV Cam out of range.");
            }
        }
        else
        {
            GUILayout.Label("TV Cam is inactive.");
        }
    }
}
