/*
 * Holds the inspector-assigned root object, standings data rect and season logo image for the
 * season standings screen, and returns them through plain getters.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXSeasonStandingsView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_root;
    [SerializeField]
    private GameObject m_season_standings_data_rect;
    [SerializeField]
    private Image m_season_logo;

    public GameObject GetDataRect()
    {
        return m_season_standings_data_rect;
    }

    public GameObject GetRoot()
    {
        return m_root;
    }

    public Image GetSeasonLogo()
    {
        return m_season_logo;
    }
}
