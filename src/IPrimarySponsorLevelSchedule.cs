/*
 * Exposes the full array of primary sponsor levels.
 */
using DORNEMEX.GameState;
using UnityEngine;

public interface IPrimarySponsorLevelSchedule {
	IPrimarySponsorLevel[] sponsorLevels {
		get;
	}
}
