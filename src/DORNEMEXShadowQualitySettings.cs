/*
 * Chooses and applies shadow settings: a saved quality level picks one of three quality assets,
 * the camera mode picks a block within it, and apply_settings copies that block into Unity's
 * QualitySettings. Split-screen view bypasses the saved level and uses its own asset's default
 * block. Night settings start from the default block and force very high resolution, no cascades
 * and a 300 unit distance. Both apply calls read the singleton's serialized assets, so the
 * singleton must exist first.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

/// <summary>
/// This static class holds the shadow settings for the different camera modes.
/// High, Med, Low is also here. This static interface will only be enabled if we are in
/// Game Project Mode.
/// </summary>
public class DORNEMEXShadowQualitySettings : MonoPersistentLazySingleton<DORNEMEXShadowQualitySettings>
{
	[SerializeField] private DORNEMEXQualitySettings m_low;
	[SerializeField] private DORNEMEXQualitySettings m_medium;
	[SerializeField] private DORNEMEXQualitySettings m_high;
	[SerializeField] private DORNEMEXQualitySettings m_splitscreen;


	protected override void Awake ()
	{
		base.Awake();
	}

	public static DORNEMEXQualitySettings GetSpecificSettings(DORNEMEXShadowQuality sq)
	{
		// Returns the asset itself, not a copy, so edits to it change what later apply calls use.
		return get_settings(sq);
	}

	public static void ApplyDaySettings()
	{
		// Outside game project mode the day settings leave QualitySettings untouched.
		if(!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject()){ return; }

		DORNEMEXQualitySettings.ShadowSettings ss = null;
		// Split-screen ignores both the saved quality and the camera type.
		if(RaceCameras.RaceCameraPackage.Instance.GetMode() == RaceCameras.VIEW_MODE.SPLIT)
		{
			DORNEMEXQualitySettings s = DORNEMEXShadowQualitySettings.Instance.m_splitscreen;
			ss = s.defaultShadowSettings;
		}
		else
		{
			//---pull settings from game data
			DORNEMEXQualitySettings s = get_settings_from_player_state();

			//---pull correct settings for current cam value
			switch (DORNEMEXGameMaster.GetGlobal().GetCameraType(0))
			{
				// Only the camera at index 0 decides the block, and any other camera type falls
				// back to the default block.
				case PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE:		ss = s.nearChaseShadowSettings; break;
				case PhysType.CameraTypeEnum.CAMERA_TV:				ss = s.tvCamShadowSettings; break;
				case PhysType.CameraTypeEnum.CAMERA_PITBOX:			ss = s.pitboxShadowSettings; break;
				default:											ss = s.defaultShadowSettings; break;
			}
		}

		apply_settings(ss);
	}

	public static void ApplyNightSettings()
	{
		bool mode = DORNEMEX.Globals.AppManager.AppRunModeIsGameProject();

		if(mode)
		{
			DORNEMEXQualitySettings s = get_settings_from_player_state();
			// A fresh ShadowSettings receives a copy, so the overrides below leave the shared
			// asset's default block unchanged.
			DORNEMEXQualitySettings.ShadowSettings ss = new DORNEMEXQualitySettings.ShadowSettings();
			copy_settings(ss, s.defaultShadowSettings);
			ss.shadowResolution = DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH;
			ss.shadowCascades = 0;
			ss.shadowDistance = 300;
			apply_settings(ss);
		}
		else
		{
			// Without game project mode only these three values are set, directly with Unity's
			// enum, and the projection, near plane and splits stay as they were.
			QualitySettings.shadowResolution = UnityEngine.ShadowResolution.VeryHigh;
			QualitySettings.shadowCascades = 0;
			QualitySettings.shadowDistance = 300;
		}
	}


	private static DORNEMEXQualitySettings get_settings_from_player_state()
	{
		Settings.Data settings = GSProxy.playerState.GetSettingsData();
		DORNEMEXQualitySettings s = get_settings(settings.shadowQuality);
		return s;
	}

	private static DORNEMEXQualitySettings get_settings(DORNEMEXShadowQuality sq)
	{

		DORNEMEXQualitySettings s = null;

		// Only HIGH, MEDIUM and LOW are matched, and any other value returns null.
		switch(sq)
		{
			case DORNEMEXShadowQuality.HIGH:
				s = MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.m_high;
				break;
			case DORNEMEXShadowQuality.MEDIUM:
				s = MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.m_medium;
				break;
			case DORNEMEXShadowQuality.LOW:
				s = MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.m_low;
				break;
		}

		return s;
	}

	private static void copy_settings(DORNEMEXQualitySettings.ShadowSettings dest, DORNEMEXQualitySettings.ShadowSettings src)
	{
		dest.shadowResolution = src.shadowResolution;
		dest.shadowProjection = src.shadowProjection;
		dest.shadowNearPlane  = src.shadowNearPlane;
		dest.shadowDistance   = src.shadowDistance;
		dest.shadowCascades   = src.shadowCascades;
		dest.shadowCascade2Split = src.shadowCascade2Split;
		// Vector3 is a struct, so the 4-split is copied by value like the other fields.
		dest.shadowCascade4Split = src.shadowCascade4Split;
	}

	private static void apply_settings(DORNEMEXQualitySettings.ShadowSettings s)
	{
		// Resolution goes through the mapping because the asset stores its own enum, and
		// shadowNearPlane feeds Unity's near plane offset.
		QualitySettings.shadowResolution = MapDORNEMEXResToUnityRes(s.shadowResolution);
		QualitySettings.shadowProjection = s.shadowProjection;
		QualitySettings.shadowDistance   = s.shadowDistance;
		QualitySettings.shadowNearPlaneOffset = s.shadowNearPlane;
		QualitySettings.shadowCascades   = s.shadowCascades;
		QualitySettings.shadowCascade2Split = s.shadowCascade2Split;
		QualitySettings.shadowCascade4Split = s.shadowCascade4Split;
	}

	public static UnityEngine.ShadowResolution MapDORNEMEXResToUnityRes(DORNEMEXQualitySettings.DORNEMEXShadowResolution s)
	{
		// VeryHigh is the fallback for values outside the four declared members; each declared
		// member maps to its same-named Unity value, so the two maps invert each other.
		UnityEngine.ShadowResolution sr = UnityEngine.ShadowResolution.VeryHigh;

		switch(s)
		{
			case DORNEMEXQualitySettings.DORNEMEXShadowResolution.LOW:
				sr = ShadowResolution.Low;
				break;
			case DORNEMEXQualitySettings.DORNEMEXShadowResolution.MEDIUM:
				sr = ShadowResolution.Medium;
				break;
			case DORNEMEXQualitySettings.DORNEMEXShadowResolution.HIGH:
				sr = ShadowResolution.High;
				break;
			case DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH:
				sr = ShadowResolution.VeryHigh;
				break;
		}

		return sr;
	}

	public static DORNEMEXQualitySettings.DORNEMEXShadowResolution MapUnityResToDORNEMEXRes(UnityEngine.ShadowResolution s)
	{
		// Falls back to VERYHIGH the same way for values outside the enum.
		DORNEMEXQualitySettings.DORNEMEXShadowResolution sr = DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH;
		
		switch(s)
		{
		case UnityEngine.ShadowResolution.Low:
			sr = DORNEMEXQualitySettings.DORNEMEXShadowResolution.LOW;
			break;
		case UnityEngine.ShadowResolution.Medium:
			sr = DORNEMEXQualitySettings.DORNEMEXShadowResolution.MEDIUM;
			break;
		case UnityEngine.ShadowResolution.High:
			sr = DORNEMEXQualitySettings.DORNEMEXShadowResolution.HIGH;
			break;
		case UnityEngine.ShadowResolution.VeryHigh:
			sr = DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH;
			break;
		}
		
		return sr;
	}

}
