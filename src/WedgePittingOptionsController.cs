/*
 * Percentage option that steps by 0.001, or 0.1 percentage points, between 0.45 and 0.55 and
 * clamps at both ends. The default is shown with "g3" (0.5 shows "50%"), and later steps use one
 * decimal.
 */
using UnityEngine;
using UnityEngine.UI;

public class WedgePittingOptionsController : AFloatPittingOptionController
{
	public float defaultValue = 0.5f;
	public float minValue = 0.45f;
	public float maxValue = 0.55f;

	public override void SetDefaultValue ()
	{
		m_option_field.text = (defaultValue*100f).ToString ("g3") + "%";
		m_option_title.text = m_title;
		m_current_value = defaultValue;
	}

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
		// Can't use "Approximately" on both sides as that would return >= in v > (min - 0.001)
		if (m_current_value > minValue && (!Mathf.Approximately(m_current_value, minValue))) 
		{
			if (m_animator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) 
			{
				m_animator.SetTrigger ("left");
				// A step from 0.5 gives 0.499, displayed as "49.9%".
				m_current_value -= 0.001f;
				if (m_current_value < minValue) 
				{
					m_current_value = minValue;
				}
				m_option_field.text = (m_current_value * 100f).ToString ("n1") + "%";
			}
		}
	}

	public override void Right ()
	{
		// Float error can leave the value just under maxValue, so the Approximately check also
		// stops stepping once it is within tolerance of the limit.
		if (m_current_value < maxValue && (!Mathf.Approximately(m_current_value, maxValue))) 
		{
			if(m_animator.GetCurrentAnimatorStateInfo (0).IsName("Idle"))
			{
				m_animator.SetTrigger ("right");
				m_current_value += 0.001f;
				if (m_current_value > maxValue) 
				{
					m_current_value = maxValue;
				}
				// 0.501 shows "50.1%".
				m_option_field.text = (m_current_value * 100f).ToString ("n1") + "%";
			}
		}
	}
}
