using System;
using UnityEngine;
using DORNEMEX;
using NHostData;

namespace DORNEMEX
{
    // Tie the various versions of data together. Think of this as an aggregation of other
    // classes for simple return on "GetById" calls.
    public class HotSeatList : IdDataList<HotSeatResourceList, HotSeatInfo, IHotSeat, HotSeatId>, IHotSeatList
    {
        /// <summary>
        /// Wraps the resource list so hot-seat entries can be looked up by HotSeatId.
        /// </summary>
        public HotSeatList(HotSeatResourceList hsrl) : base(hsrl)
        {
        }
    }

    [Serializable]
    [CreateAssetMenu(fileName = "New Hot Seat List.asset", menuName = "DORNEMEX/Hot Seat List")]
    public class HotSeatResourceList : IdResourceList<HotSeatInfo, IHotSeat, HotSeatId>
    {
    	public HotSeatResourceList ()
    	{
    	}
    }
}
