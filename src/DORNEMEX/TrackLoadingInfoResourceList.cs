/*
 * Editor-creatable asset listing TrackLoadingInfo entries. It derives from ResourceList without an
 * id type, unlike the team and track lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    [CreateAssetMenu(fileName = "New Track Loading Info List.asset", menuName = "DORNEMEX/Track Loading Info List")]
    [System.Serializable]
    public class TrackLoadingInfoResourceList : ResourceList<TrackLoadingInfo, ITrackLoadingInfo>
    {
    }
}
