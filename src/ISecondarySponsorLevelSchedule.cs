/*
 * Exposes the full array of secondary sponsor levels.
 */
using DORNEMEX.GameState;
using UnityEngine;

public interface ISecondarySponsorLevelSchedule {
	ISecondarySponsorLevel[] sponsorLevels {
		get;
	}
}
