/*
 * Editor-created sponsor tier asset that holds the sponsors offered at this tier, the fans
 * required to reach it, a payout, and a range of fans gained per race. The sponsors property
 * copies the serialized list into a new interface array on every read. GetFansGained maps a
 * finishing position onto the fan range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX
{
    [System.Serializable]
    [CreateAssetMenu( fileName = "New Sponsor Level.asset", menuName = "DORNEMEX/Primary Sponsor Level" )] 
    public class PrimarySponsorLevel : ScriptableObject, IPrimarySponsorLevel
    {
        [SerializeField]
        List<PrimarySponsorInfo> m_sponsors;
        [SerializeField]
        int m_fans_required;
        [SerializeField]
        int m_payout;
        [SerializeField]
        int m_max_fans_gained;
        [SerializeField]
        int m_min_fans_gained;

        public IPrimarySponsorInfo[] sponsors
        {
            get
            {
                List<IPrimarySponsorInfo> ret_val = new List<IPrimarySponsorInfo>();
                foreach( PrimarySponsorInfo s in m_sponsors )
                {
                    ret_val.Add( s );
                }

                return ret_val.ToArray();
            }
        }
        public int fansRequired { get{ return m_fans_required; } }
        public int payout { get{ return m_payout; } }
        public int maxFansGained { get{ return m_max_fans_gained; } }
        public int minFansGained { get{ return m_min_fans_gained; } }

        public int GetFansGained( int totalDrivers, int finishPosition )
        {
            // Interpolates with t = 1 - finishPosition / totalDrivers, then rounds. For example,
            // with min 100, max 300 and 10 drivers, position 5 gives t = 0.5 and 200 fans,
            // position 0 gives 300, and position 10 gives 100. Mathf.Lerp clamps t to the range 0
            // to 1.
            return Mathf.RoundToInt( Mathf.Lerp( minFansGained, maxFansGained, 1.0f - finishPosition / (float)totalDrivers ) );
        }
    }
}
