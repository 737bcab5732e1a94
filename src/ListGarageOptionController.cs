/*
 * Edits one garage setting by stepping through a fixed list of values supplied by a
 * ScriptableObject that implements IGarageItem. The option keeps a list index and the true value
 * at that index. SetDefaultValue finds the index for the loaded default, and Left and Right step
 * it while playing sounds and an animation. Update hides the arrow at whichever end of the list
 * the index reaches.
 */
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class ListGarageOptionController : AFloatGarageOptionController
{   
    [HideInInspector]public float defaultValue;
    [SerializeField]
    private ScriptableObject list_to_import;

    private IGarageItem m_list_object;
    /// <summary>
    /// Stays -1 until SetDefaultValue finds an index for the default.
    /// </summary>
    private int m_idx = -1;

    void Awake()
    {        
        // The explicit cast throws InvalidCastException if the assigned asset does not implement
        // IGarageItem.
        m_list_object = (IGarageItem)list_to_import;
    }


    public override float GetValue()
    {
        return m_current_value;
    }

    /// <summary>
    /// defaultValue must be set before this call; the option text then shows the display value for
    /// the index found.
    /// </summary>
    public override void SetDefaultValue()
    {
        m_current_value = defaultValue;
        m_idx = m_list_object.FindIdxFromTrueValue(m_current_value);
        m_option_field.text = m_list_object.GetDisplayValue(m_idx);
        m_option_title.text = m_title;
    }

    private void Update()
    {

        if (m_idx == 0)
        {
            if (m_leftArrow.activeSelf)
            {
                m_leftArrow.SetActive(false);
            }
        }else if (m_idx == m_list_object.Count() - 1)
        {
            if (m_rightArrow.activeSelf)
            {
                m_rightArrow.SetActive(false);
            }
        }
        else
        {
            if (!m_leftArrow.activeSelf)
            {
                m_leftArrow.SetActive(true);
            }
            if (!m_rightArrow.activeSelf)
            {
                m_rightArrow.SetActive(true);
            }
        }
    }

    public override void Left()
    {
        if (m_idx > 0)
        {
            // A step happens only while layer 0 of the animator is in its Idle state, so a press
            // during a slide animation bonks and leaves the value unchanged.
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                OverlayHelper.PlaySound(UISound.Select);
                m_animator.SetTrigger("left");
                m_idx--;
                m_option_field.text = m_list_object.GetDisplayValue(m_idx);
                m_current_value = m_list_object.GetTrueValue(m_idx);
            }
            else
            {
                OverlayHelper.PlaySound(UISound.Bonk);
            }
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    public override void Right()
    {

        // With 5 values the last index is 4, so Right at index 4 bonks.
        if (m_idx < m_list_object.Count() - 1)
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                OverlayHelper.PlaySound(UISound.Select);
                m_animator.SetTrigger("right");
                m_idx++;
                m_option_field.text = m_list_object.GetDisplayValue(m_idx);
                m_current_value = m_list_object.GetTrueValue(m_idx);
            }
            else
            {
                OverlayHelper.PlaySound(UISound.Bonk);
            }
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }
}
