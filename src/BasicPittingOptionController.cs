/*
 * Implements an option whose value is an index into a serialized list of strings, and the matching
 * string is shown in the value field. Left moves to the next entry and Right to the previous one,
 * each only while the animator is in its Idle state. Update shows or hides the arrows every frame
 * from the current index.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

public class BasicPittingOptionController : AIntPittingOptionController
{
    [SerializeField]
    private int m_default_selection;

    [SerializeField]
    private string[] m_options;


    public override void SetDefaultValue()
    {
        // An out-of-range default leaves the field, the title and the index all untouched.
        if (m_default_selection < m_options.Length && m_default_selection >= 0)
        {
            m_option_field.text = m_options[m_default_selection];
            m_option_title.text = m_title;
            m_current_value = m_default_selection;
        }
    }


    void Update()
    {
        // Arrow visibility mirrors which step is still possible: at the last index Left cannot
        // advance, so the left arrow hides, and at index 0 the right arrow hides. With a single
        // option, index 0 is also the last index, so only this first branch runs.
        if (m_current_value == (m_options.Length - 1))
        {
            if (m_leftArrow.activeSelf)
                m_leftArrow.SetActive(false);
            if (!m_rightArrow.activeSelf)
                m_rightArrow.SetActive(true);
        }
        else if (m_current_value == 0)
        {
            if (m_rightArrow.activeSelf)
                m_rightArrow.SetActive(false);
            if (!m_leftArrow.activeSelf)
                m_leftArrow.SetActive(true);
        }
        else
        {
            if (!m_leftArrow.activeSelf)
                m_leftArrow.SetActive(true);
            if (!m_rightArrow.activeSelf)
                m_rightArrow.SetActive(true);
        }
    }

    public override void Left()
    {
        if (m_current_value < (m_options.Length - 1))
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) // don't interrupt an ongoing animation
            {
                m_animator.SetTrigger("left");
                m_current_value++;
                m_option_field.text = m_options[m_current_value];
            }
        }
    }

    public override void Right()
    {
        if (m_current_value > 0)
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) // don't interrupt an ongoing animation
            {
                m_animator.SetTrigger("right");
                m_current_value--;
                m_option_field.text = m_options[m_current_value];
            }
        }
    }
}
