/*
 * Asset holding an ordered set of secondary slot entries, created from the Secondary Slot Schedule
 * menu; behaviour comes from ResourceList.
 */
using System;
using UnityEngine;


namespace DORNEMEX
{
    [Serializable]
    [CreateAssetMenu( fileName = "New Secondary Slot Schedule.asset", menuName = "DORNEMEX/Secondary Slot Schedule" )]
    public class SecondarySlotSchedule : ResourceList<SecondarySlotInfo, ISecondarySlotInfo>
    {
    }
}
