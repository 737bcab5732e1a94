/*
 * Picks this image's sprite from the shared prompt library by index and marks the layout dirty so
 * its size updates.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
	public class MUI_ButtonPromptImage : MonoBehaviour
	{
		public void SetImageNum(int imageNum)
		{
            UnityEngine.UI.Image myImage = GetComponent<UnityEngine.UI.Image>();
			Sprite[] images = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();
			// A null library leaves the sprite unchanged. The index must be within the array, and
			// the sprite is reassigned only when it differs.
			if(images != null && myImage.sprite != images[imageNum])
			{
				myImage.sprite = images[imageNum];
				myImage.SetLayoutDirty();
			}
		}
	}
}
