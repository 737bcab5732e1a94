// Stands in for the camera image-effect add-ons (Beautify, Ultimate Bloom, standard assets' GlobalFog and Antialiasing): plain holders of the settings.
using UnityEngine;

namespace BeautifyEffect
{
	public class Beautify : MonoBehaviour
	{
		public Transform sun { get; set; }
		public bool depthOfField { get; set; }
		public Transform depthOfFieldTargetFocus { get; set; }
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class GlobalFog : MonoBehaviour
	{
		public bool distanceFog = true;
		public bool excludeFarPixels = true;
		public float height = 1f;
		public float heightDensity = 2f;
		public float startDistance;
	}

	public class Antialiasing : MonoBehaviour { }
}

public class UltimateBloom : MonoBehaviour
{
	public bool m_UseLensFlare;
	public bool m_UseAnamorphicFlare;
}
