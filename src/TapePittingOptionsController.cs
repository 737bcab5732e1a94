/*
 * Percentage option that steps by 0.05 between minValue and maxValue and clamps at both ends. The
 * default of 0.5 shows "50%". Update hides the left arrow at the minimum, hides the right arrow at
 * the maximum and shows both otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapePittingOptionsController : AFloatPittingOptionController
{
	public float minValue = 0.0f;
	public float defaultValue = 0.5f;
	public float maxValue = 1f;

	public override void SetDefaultValue ()
	{
		m_option_field.text = (defaultValue*100).ToString ()+ "%";
		m_option_title.text = m_title;
		m_current_value = defaultValue;
	}

	// Update is called once per frame
	void Update ()
	{
		if (Mathf.Approximately (m_current_value, minValue)) 
		{
			if (m_leftArrow.activeSelf)
			{
				m_leftArrow.SetActive (false);
			}
		} 
		else if (Mathf.Approximately (m_current_value, maxValue)) 
		{
			if (m_rightArrow.activeSelf)
			{
				m_rightArrow.SetActive (false);
			}
		}
		else
		{
			if (! m_leftArrow.activeSelf)
			{
				m_leftArrow.SetActive (true);
			}
			if (! m_rightArrow.activeSelf)
			{
				m_rightArrow.SetActive (true);
			}
		}
	}

	public override void Left ()
	{
		// The step runs only while animator layer 0 is in "Idle", so presses during the arrow
		// animation are ignored.
		if (m_current_value > minValue) 
		{
			if (m_animator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) 
			{
				m_animator.SetTrigger ("left");
				m_current_value -= 0.05f;
				if (m_current_value < minValue) 
				{
					m_current_value = minValue;
				}
				// "n0" rounds the display to whole percent: 0.45 shows "45%".
				m_option_field.text = (m_current_value * 100).ToString ("n0") + "%";
			}
		}
	}

	public override void Right ()
	{
		if (m_current_value < maxValue) 
		{
			if(m_animator.GetCurrentAnimatorStateInfo (0).IsName("Idle"))
			{
				m_animator.SetTrigger ("right");
				m_current_value += 0.05f;
				if (m_current_value > maxValue) 
				{
					m_current_value = maxValue;
				}
				m_option_field.text = (m_current_value * 100).ToString ("n0") + "%";
			}
		}
	}
}
