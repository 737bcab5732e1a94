/*
 * Id-keyed victory lane placement: sequence position and rotation, plus sky dome rotation and
 * hour.
 */
using UnityEngine;

public interface IVictoryLaneInfo : IIdResourceType<VictoryLaneId>
{
	Vector3 victorySequencePos
	{
		get;
	}

	Vector3 victorySequenceRotation
	{
		get;
	}

	Vector3 skyDomeRotation
	{
		get;
	}

	float skyDomeTODHour
	{
		get;
	}
}
