/*
 * Exposes the full array of secondary slots.
 */
using DORNEMEX.GameState;
using UnityEngine;

public interface ISecondarySlotSchedule {
	ISecondarySlotInfo[] secondarySlots {
		get;
	}
}
