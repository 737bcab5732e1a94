/*
 * Pressure option that steps by 0.25 between the constant limits 10 and 50, with arrows hidden at
 * either limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TirePressurePittingOptionsController : AFloatPittingOptionController
{
	private const float minValue = 10.0f;
	private const float maxValue = 50.0f;
	public float defaultValue = 30.0f;

	public override void SetDefaultValue ()
	{
		// The default is displayed without a format, so 30 shows "30", while later steps show two
		// decimals.
		m_option_field.text = defaultValue.ToString();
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
		if (m_current_value > minValue) 
		{
			if (m_animator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) 
			{
				m_animator.SetTrigger ("left");
				// Nothing clamps the result; the step is blocked only while the animator is not in
				// "Idle".
				m_current_value -= 0.25f;
				m_option_field.text = (m_current_value).ToString ("n2");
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
				m_current_value += 0.25f;
				// "n2" keeps two decimals: 30.25 shows "30.25".
				m_option_field.text = (m_current_value).ToString ("n2");
			}
		}
	}
}
