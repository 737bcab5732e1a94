/*
 * Supplies the button prompt sprites for the running platform from a scene singleton: the PS4
 * array when the platform reports PS4, the m_xbone_image_lib array otherwise, and null outside
 * play mode.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;

public class DORNEMEXButtonPromptImageLibrary : MonoSingleton<DORNEMEXButtonPromptImageLibrary>
{
	[SerializeField]
	private Sprite[] m_xbone_image_lib;
	
	[SerializeField]
	private Sprite[] m_ps4_image_lib;
	public static Sprite[] GetButtonPromptImages()
	{
		if (Application.isPlaying)
		{
			if (PlatformProxy.platformFeatures.GetPlatformType().platform == PlatformType.Platform.PS4)
				return DORNEMEXButtonPromptImageLibrary.Instance.m_ps4_image_lib;
			return DORNEMEXButtonPromptImageLibrary.Instance.m_xbone_image_lib;
		}
		return null;
	}
	
	void check_button_arrays()
	{
	}
	
	void Start()
	{
		check_button_arrays();
	}
}
