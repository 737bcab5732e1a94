/*
 * Base for a menu option row that shows a title and a current value, stepped with Left and Right
 * and styled as selected or deselected. Subclasses choose the value type T and fill
 * m_current_value and the text fields through SetDefaultValue, Left and Right. GetValue simply
 * returns that stored value. Selection styling swaps font, colour and background sprite together,
 * using fonts and colours from the shared font provider.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

public abstract class APittingOptionController<T> :
    MonoBehaviour,
    IPittingOptionController
{
    [SerializeField]
    protected Text                              m_option_title;

    [SerializeField]
    protected Text                              m_option_field;

    [SerializeField]
    protected Image                             m_background;

    [SerializeField]
    protected Animator m_animator;

    /// <summary>
    /// Nothing here writes this to the title field, so subclasses must copy it in.
    /// </summary>
    [SerializeField]
    protected string m_title;

    [SerializeField]
    protected Sprite m_selected;

    [SerializeField]
    protected Sprite m_deselected;

    [SerializeField]
    protected GameObject m_leftArrow;

    [SerializeField]
    protected GameObject m_rightArrow;

    /// <summary>
    /// Only subclasses set this, so it holds its type's default until SetDefaultValue or a step
    /// assigns it.
    /// </summary>
    protected T m_current_value;

    public abstract void SetDefaultValue();

    public abstract void Left();
    public abstract void Right();

    public void SetSelected()
    {
        m_option_field.font                     = DORNEMEXFontProvider.Instance.regularSmallFont;
        m_option_title.font                     = DORNEMEXFontProvider.Instance.regularSmallFont;
        m_option_field.color                    = DORNEMEXFontProvider.Instance.regularBlackColor;
        m_option_title.color                    = DORNEMEXFontProvider.Instance.regularBlackColor;
        m_background.sprite                     = m_selected;
    }


    public void SetDeselected()
    {
        m_option_field.font                     = DORNEMEXFontProvider.Instance.lightSmallFont;
        m_option_title.font                     = DORNEMEXFontProvider.Instance.lightSmallFont;
        m_option_field.color                    = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_option_title.color                    = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_background.sprite                     = m_deselected;
    }

    public T GetValue()
    {
        return m_current_value;
    }
}
