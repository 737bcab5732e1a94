/*
 * Stores one shadow setup per camera case as an editable asset, with its own resolution scale that
 * the shadow quality singleton maps to Unity's ShadowResolution.
 */
using System;
using UnityEngine;


/// <summary>
/// Used for setting Shadow Settings.
/// </summary>
public class DORNEMEXQualitySettings : ScriptableObject
{
	
	[Serializable]
	public class ShadowSettings 
	{
		public ShadowProjection shadowProjection;
		public DORNEMEXShadowResolution shadowResolution;
		public float shadowDistance;
		public float shadowNearPlane;
		public int shadowCascades;
		/// <summary>
		/// Unity reads the 4-split vector when there are four cascades and the 2-split value when
		/// there are two.
		/// </summary>
		public Vector3 shadowCascade4Split;
		public float shadowCascade2Split;
	}

	[Header("Shadow Settings")]
	public ShadowSettings defaultShadowSettings;
	public ShadowSettings nearChaseShadowSettings;
	public ShadowSettings tvCamShadowSettings;
	public ShadowSettings pitboxShadowSettings;

	public enum DORNEMEXShadowResolution
	{
		LOW,
		MEDIUM,
		HIGH,
		VERYHIGH,
	}
}
