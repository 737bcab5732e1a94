/*
 * Editor-created ordered list of primary sponsor levels, read as IPrimarySponsorLevel through the
 * ResourceList base.
 */
using System;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX
{
    [System.Serializable]
    [CreateAssetMenu( fileName = "New Season Schedule.asset", menuName = "DORNEMEX/Primary Sponsor Level Schedule" )]
    public class PrimarySponsorLevelSchedule : ResourceList<PrimarySponsorLevel, IPrimarySponsorLevel>
    {
    }
}
