#if USE_UNITY
using UnityEngine;
#endif



public class DORNEMEXShadowQualityManager : DORNEMEX.Types.Singleton<DORNEMEXShadowQualityManager>
{
    bool m_is_night;
    bool m_in_track_project;

    public DORNEMEXShadowQualityManager(DORNEMEXGameMaster gm)
    {
        if (!DORNEMEX.Types.MonoLazySingleton<DORNEMEXShadowQualitySettings>.IsInstantiated) {
            m_in_track_project = true;
            return;
        }
        gm.CameraChangedEvent += cb_camera_changed;
    }


    public static void ForceUpdateSettings()
    {
        if( Instance.m_is_night )
        {
            DORNEMEXShadowQualitySettings.ApplyNightSettings();
        }
        else
        {
            DORNEMEXShadowQualitySettings.ApplyDaySettings();
        }
    }

    public static bool IsUsingNightSettings()
    {
        return Instance.m_is_night;
    }

    public static void UseNightSettings( bool b )
    {
        if( b )
        {
            DORNEMEXShadowQualitySettings.ApplyNightSettings();
        }
        else
        {
            if( !Instance.m_in_track_project )
            {
                DORNEMEXShadowQualitySettings.ApplyDaySettings();
            }
        }

        Instance.m_is_night = b;

    }

    void cb_camera_changed( int viewport, PhysType.CameraTypeEnum cam_type )
    {
        DORNEMEX.Util.Ignore(viewport);

        if( m_is_night )
        {
            return;
        }

        DORNEMEXShadowQualitySettings.ApplyDaySettings();
    }
}
