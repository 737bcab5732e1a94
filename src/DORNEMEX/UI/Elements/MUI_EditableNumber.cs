/*
 * Stores an integer taken from the InputField on the same object; SetValue parses the text and, if
 * that works, stores the number and raises the interaction event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [RequireComponent(typeof(InputField))]
    public class MUI_EditableNumber : AIntElement
	{
		public MUI_EditableNumber()
		{
		}

		private InputField m_input_field;

		protected override void Element_Awake()
		{
			m_input_field = GetComponent<InputField>();
		}

		public void SetValue()
		{
			// An empty field is set to show "0", so clearing it gives 0 instead of a failed parse.
			if (m_input_field.text.Length == 0)
			{
				m_input_field.text = "0";
			}

			int newValue = 0;
			// Text that does not parse, such as "12a" or a number outside the Int32 range, leaves
			// the value alone and raises no event.
			if (Int32.TryParse(m_input_field.text, out newValue))
			{
				SetElementValue(newValue);
				OnInteractionEvent();
			}
			else
			{
				//Don't accept it.
			}
		}
	}
}
