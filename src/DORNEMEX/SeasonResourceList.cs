/*
 * Season asset list keyed by SeasonId, created from the DORNEMEX/Season List menu; all behaviour
 * comes from IdResourceList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using DORNEMEX;

namespace DORNEMEX
{

    [Serializable]
    [CreateAssetMenu( fileName = "New Season List.asset", menuName = "DORNEMEX/Season List" )]
    public class SeasonResourceList : IdResourceList<SeasonInfo, ISeasonInfo, SeasonId>
    {
		

    }
}
