using System;
using UnityEngine;

namespace DORNEMEX
{

    /// <summary>
    /// Define a schedule of sponsors.
    /// </summary>
    [Serializable]
    [CreateAssetMenu( fileName = "New Season Schedule.asset", menuName = "DORNEMEX/Secondary Sponsor Level Schedule" )]
    public class SecondarySponsorLevelSchedule : ResourceList<SecondarySponsorLevel, ISecondarySponsorLevel>
    {
       
    }
}
