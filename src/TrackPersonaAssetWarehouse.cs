using DORNEMEX.Types;
using UnityEngine;

/// <summary>
/// There are two things that can be done here.
/// 1) Use the 3d object here as a template to instance and scrape off the cuff.
/// Preferred, since we're already set up to load in a prefab and play with its nodes.
/// Provided this doesn't have too much of a performance hit for instancing this every time,
/// run with it.
/// 2) Use this as a means of storing this particular asset.
/// </summary>
public class TrackPersonaAssetWarehouse : MonoSingleton<TrackPersonaAssetWarehouse>
{
    [SerializeField]
    Sprite m_standin_persona_headshot;
    [SerializeField]
    Sprite m_standin_person_team_logo;
    [SerializeField]
    Sprite m_standin_persona_car_number;


    //Accessor functions to polymorph into Singleton
    public static Sprite GetPersonaHeadshot()
    {
        return TrackPersonaAssetWarehouse.Instance.m_standin_persona_headshot;
    }

    public static Sprite GetPersonaTeamLogo()
    {
        return TrackPersonaAssetWarehouse.Instance.m_standin_person_team_logo;
    }
    public static Sprite GetPersonaCarNumber()
    {
        return TrackPersonaAssetWarehouse.Instance.m_standin_persona_car_number;
    }
}
