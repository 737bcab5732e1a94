/*
 * Shows one row of the chase ladder: text for position, driver, plus/minus and points, an optional
 * driver-number image, a promotion arrow, and backgrounds and dividers that can be switched. Dark
 * and red backgrounds are an exclusive pair, and so are black and yellow dividers. SetToNormal and
 * ShowPlayerHighlight swap the player highlight background and the text colours. Each visual
 * setting is its own call, so a reused row keeps any setting that is not set again.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI;

public class MUI_ChaseLadderBar : MonoBehaviour 
{
    /// <summary>
    /// Members
    /// </summary>

    [SerializeField]
    GameObject m_dark_background;

    [SerializeField]
    GameObject m_red_background;

    [SerializeField]
    GameObject m_player_highlight_background;

    [SerializeField]
    GameObject m_black_divider;

    [SerializeField]
    GameObject m_yellow_divider;

    [SerializeField]
    GameObject m_promotion_arrow;

    [SerializeField]
    Color m_font_color_unselected;

    [SerializeField]
    Color m_font_color_selected;

    [SerializeField]
    Text m_pos_text;

    [SerializeField]
    Text m_driver_text;

    [SerializeField]
    Text m_plus_minus_text;

    [SerializeField]
    Text m_points_text;

    [SerializeField]
    Image m_driver_number;

    /// <summary>
    /// Standard Unity member functions
    /// </summary>
    void Start() 
    {
	
	}

	void Update() 
    {
	}

    /// <summary>
    /// Convenience functions
    /// </summary>
    public void ShowRedBar(bool red_bar)
    {
        // Exactly one of the dark and red backgrounds is left active.
        if(red_bar)
        {
            m_dark_background.SetActive(false);
            m_red_background.SetActive(true);
        }
        else
        {
            m_dark_background.SetActive(true);
            m_red_background.SetActive(false);
        }
    }

    /// <summary>
    /// This only turns the highlight off and the dark background on; the red background keeps
    /// whatever ShowRedBar last set.
    /// </summary>
    public void SetToNormal()
    {
        m_player_highlight_background.SetActive(false);
        m_dark_background.SetActive(true);

        // All four text fields use the same serialized unselected colour.
        m_pos_text.color =             m_font_color_unselected;
        m_driver_text.color =          m_font_color_unselected;
        m_plus_minus_text.color =      m_font_color_unselected;
        m_points_text.color =          m_font_color_unselected;
    }

    public void ShowPlayerHighlight()
    {
        m_dark_background.SetActive(false);
        m_player_highlight_background.SetActive(true);

        // The selected colour makes the player's row text stand out against the highlight
        // background.
        m_pos_text.color =             m_font_color_selected;
        m_driver_text.color =          m_font_color_selected;
        m_plus_minus_text.color =      m_font_color_selected;
        m_points_text.color =          m_font_color_selected;
    }

    public void HideDivider()
    {
        // Both dividers are turned off; calling SetDividerStyle afterwards turns one of them back
        // on.
        m_black_divider.SetActive(false);
        m_yellow_divider.SetActive(false);
    }
    public void SetDividerStyle(bool yellow_divider)
    {
        if(yellow_divider)
        {
            m_black_divider.SetActive(false);
            m_yellow_divider.SetActive(true);
        }
        else
        {
            m_black_divider.SetActive(true);
            m_yellow_divider.SetActive(false);
        }
    }

    public void SetDriverData(string pos, string driver, string plus_minus, string points, bool has_promotion, Sprite driver_number)
    {
        m_pos_text.text = pos;
        m_driver_text.text = driver;
        m_plus_minus_text.text = plus_minus;
        m_points_text.text = points;

        // A null sprite hides the number image instead of showing it empty.
        if(driver_number == null)
        {
            m_driver_number.gameObject.SetActive(false);
        }
        else
        {
            m_driver_number.gameObject.SetActive(true);
            m_driver_number.sprite = driver_number;
        }

        // The arrow follows has_promotion, so a reused row shows it only when promoted.
        m_promotion_arrow.SetActive(has_promotion);
    }
}
