/*
 * Holds the event-end screen's root and restart label; Awake labels it by whether season mode is
 * active, and SetRestartEvent can overwrite that text later.
 */
using DORNEMEX;
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXEventEndView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_root;
    [SerializeField]
    private Text m_restart_event_text;

    // Use this for initialization
    void Awake () {
        m_restart_event_text.text = (DORNEMEX.GameState.GSProxy.IsSeasonMode()) ? "Restart Event" : "Race Again";
    }

    public void SetRestartEvent (string restart_str) {
        m_restart_event_text.text = restart_str;
    }

    public GameObject GetRoot () {
        return m_root;
    }
}
