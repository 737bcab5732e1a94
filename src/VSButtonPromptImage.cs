/*
 * Only in game-project run mode, Awake sets this object's Image sprite to the prompt image at the
 * index of the serialized button value.
 */
using UnityEngine;
using UnityEngine.UI;

using Overlay;
public class VSButtonPromptImage : MonoBehaviour
{
	[SerializeField]	private DORNEMEX.Input.CONTROLLER_BUTTONS	m_button;

    private void Awake()
    {
	    if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
		{
			Image			image = GetComponent<Image>();
			Sprite[]		prompt_images = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();

			image.sprite = prompt_images[(int)m_button];
		}
    }
}
