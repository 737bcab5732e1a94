/*
 * Holds the chase standings screen's root, the data rect the presenter builds rows against, the
 * elimination line and the header logo image; DORNEMEXChaseStandingsPresenter does all
 * positioning.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXChaseStandingsView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_root;
    [SerializeField]
    private GameObject m_chase_standings_data_rect;
    [SerializeField]
    private GameObject m_elimination_line;
    [SerializeField]
    private Image m_header_logo;

    public GameObject GetDataRect () {
        return m_chase_standings_data_rect;
    }

    public GameObject GetElminiationLine () {
        return m_elimination_line;
    }

    public void SetHeaderLogo (Sprite header_logo) {
        m_header_logo.sprite = header_logo;
    }

    public GameObject GetRoot () {
        return m_root;
    }
}
