/*
 * Shows the Root child only while the game is not paused, checked again every frame.
 */
using DORNEMEX;
using UnityEngine;

using Overlay;

public class VSPauseButton : MonoBehaviour
{
    GameObject m_root;

    void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    void Update()
    {
        m_root.SetActive( !DORNEMEXPauseController.GetGlobal().IsPaused() );
    }
}
