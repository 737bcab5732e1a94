/*
 * String-backed identifier type for victory lane entries.
 */
using DORNEMEX;
using UnityEngine;
[System.Serializable]
public class VictoryLaneId : BaseIdType< string, VictoryLaneId >
{
	public VictoryLaneId() : base(){}
    private VictoryLaneId(string val) : base(val) { }
}
