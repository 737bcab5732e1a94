/*
 * Shows the Root child only while the game is paused, the opposite of the pause button.
 */
using DORNEMEX;
using UnityEngine;

using Overlay;

public class VSPlayButton : MonoBehaviour
{
    GameObject m_root;

    void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    void Update()
    {
         m_root.SetActive(DORNEMEXPauseController.GetGlobal().IsPaused());
    }
}
