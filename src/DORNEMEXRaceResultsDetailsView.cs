/*
 * Holds the details screen's root and track logo image; the presenter sets the logo through
 * SetTrackLogo on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXRaceResultsDetailsView : MonoBehaviour
{
	[SerializeField]
	private GameObject m_root;

    [SerializeField]
    private Image m_track_logo_image;

    public void SetTrackLogo(Sprite track_logo)
    {
        m_track_logo_image.sprite = track_logo;
    }

	public GameObject GetRoot()
	{
		return m_root;
	}
}
