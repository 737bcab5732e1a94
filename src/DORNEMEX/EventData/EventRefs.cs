/*
 * Editor-made asset that groups an event's logo, track, trophy and victory-lane references. It
 * exposes them read-only, the last three through their interfaces.
 */
using DORNEMEX;
using UnityEngine;

namespace DORNEMEX.EventData
{
    /// <summary>
    /// CreateAssetMenu adds this type to the Unity Create menu with the given default file name.
    /// </summary>
    [CreateAssetMenu(fileName = "New Event Refs.asset", menuName = "DORNEMEX/Event Info Refs")]
    public class EventRefs : ScriptableObject
    {
        [SerializeField] private Sprite _eventLogo;
        [SerializeField] private TrackInfo _track;
        [SerializeField] private TrophyInfo _trophy;
        [SerializeField] private VictoryLaneInfo _victoryLaneInfo;
        
        public Sprite eventLogo { get { return _eventLogo; } }
        public ITrackInfo track { get { return _track; } }
        public ITrophyInfo trophy { get { return _trophy; } }
        public IVictoryLaneInfo victoryLaneInfo { get { return _victoryLaneInfo; } }
    }
}
