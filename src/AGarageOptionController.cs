/*
 * Extends the pitting option with a third, highlighted look and resizes the text for each state:
 * highlighted and deselected use size 26, and selected uses 30. Each state sets the text colour,
 * text size and background sprite together, and only the selected state shows the arrows'
 * container. SetSelected and SetDeselected are declared here without override, so they hide the
 * base versions. A call made through an APittingOptionController reference therefore still runs
 * the base styling.
 */
using UnityEngine;
using DORNEMEX.Types;
using UnityEngine.UI;

public abstract class AGarageOptionController<T> :
    APittingOptionController<T>,
    IGarageOptionController
{
    [SerializeField]
    protected Sprite m_highlighted;

    const int SELECTED_FONT_SIZE        = 30;
    const int DEFAULT_FONT_SIZE         = 26;

    /// <summary>
    /// Declares a separate abstract float GetValue that hides the base GetValue, which returns the
    /// stored value, so every subclass must implement it.
    /// </summary>
    public abstract float GetValue();

    public void SetHighlighted()
    {
        m_option_field.color                    = DORNEMEXFontProvider.Instance.regularWhiteColor;
        m_option_title.color                    = DORNEMEXFontProvider.Instance.regularWhiteColor;

        m_option_field.fontSize                 = DEFAULT_FONT_SIZE;
        m_option_title.fontSize                 = DEFAULT_FONT_SIZE;

        m_background.sprite                     = m_highlighted;

        // The left arrow is optional, and its parent is toggled rather than the arrow itself.
        if (m_leftArrow != null)
        {
            m_leftArrow.transform.parent.gameObject.SetActive(false);
        }
    }

    public void SetSelected()
    {
        m_option_field.color                    = DORNEMEXFontProvider.Instance.regularWhiteColor;
        m_option_title.color                    = DORNEMEXFontProvider.Instance.regularWhiteColor;
        m_option_field.fontSize                 = SELECTED_FONT_SIZE;
        m_option_title.fontSize                 = SELECTED_FONT_SIZE;

        m_background.sprite                     = m_selected;

        if (m_leftArrow != null)
        {
            m_leftArrow.transform.parent.gameObject.SetActive(true);
        }
    }

    public void SetDeselected()
    {
        m_option_field.color                    = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_option_title.color                    = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_option_field.fontSize                 = DEFAULT_FONT_SIZE;
        m_option_title.fontSize                 = DEFAULT_FONT_SIZE;

        m_background.sprite                     = m_deselected;
        
        if (m_leftArrow != null)
        {
            m_leftArrow.transform.parent.gameObject.SetActive(false);
        }
    }
}
