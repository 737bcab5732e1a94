using DORNEMEX.Input;
using UnityEngine;
using UnityEngine.UI;

public class MUI_ButtonImage : MonoBehaviour {
	[SerializeField] private CONTROLLER_BUTTONS m_button;
	
	void Awake()
	{
		// Image the attached button with the correct image
		var attached_image = GetComponent<Image>();
		Sprite[] image_library = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();
		// The enum value is used as an index, so the sprite library must follow CONTROLLER_BUTTONS
		// declaration order.
		attached_image.sprite = image_library[(int)m_button];
	}
}
