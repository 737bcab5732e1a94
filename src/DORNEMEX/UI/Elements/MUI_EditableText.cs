/*
 * Copies the text of the InputField on the same object, even when it is empty, into the element
 * value and raises the interaction event each time SetValue is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [RequireComponent(typeof(InputField))]
    public class MUI_EditableText : AStringElement
	{
		public MUI_EditableText()
		{
		}

		private InputField m_input_field;

		protected override void Element_Awake()
		{
			m_input_field = GetComponent<InputField>();
		}

		public void SetValue()
		{
			SetElementValue(m_input_field.text);
			OnInteractionEvent();
		}
	}
}
