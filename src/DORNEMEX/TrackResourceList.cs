/*
 * Editor-creatable asset listing TrackInfo entries keyed by TrackId; it adds nothing to
 * IdResourceList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    [CreateAssetMenu(fileName = "New Track List.asset", menuName = "DORNEMEX/Track List")]
    [Serializable]
    public class TrackResourceList : IdResourceList<TrackInfo, ITrackInfo, TrackId>
    {
    }
}
