/*
 * Links one loading-screen entry to a persona for each of the cup, xfinity and truck leagues and
 * to its TrackInfo. TrackLoadingInfo loads it from Resources/Refs by name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Track Loading Info Ref.asset", menuName = "DORNEMEX/Track Loading Info Ref")]
public class TrackLoadingInfoRef : ScriptableObject
{
    [SerializeField] Persona m_persona_cup;
    [SerializeField] Persona m_persona_xfinity;
    [SerializeField] Persona m_persona_truck;
    [SerializeField] TrackInfo m_track_info;

    public Persona persona_cup { get { return m_persona_cup; } }
    public Persona persona_xfinity { get { return m_persona_xfinity; } }
    public Persona persona_truck { get { return m_persona_truck; } }
    public TrackInfo trackInfo { get { return m_track_info; } }
}
