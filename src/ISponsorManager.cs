/*
 * Sponsor system that also saves and loads through the game state save contract. A fan count
 * selects the primary and secondary sponsor levels and the open secondary slots; the current
 * primary sponsor and one secondary sponsor per slot are set by id and read back. Asset locators
 * come per sponsor id, for the current primary, or as arrays for all primary or secondary
 * sponsors.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.UI;
using UnityEngine;

public interface ISponsorManager : IGameStateSaveable
{
	SponsorAssetConfiguration GetSponsorAssetConfiguration();
	SponsorAssetLocator GetSponsorAssetLocator(SponsorId id);
	ISecondarySponsorLevel GetSecondarySponsorLevel(int fanCount);
	IPrimarySponsorLevel GetPrimarySponsorLevel(int fanCount);
	
	ISecondarySlotInfo[] GetAvailableSecondarySlots(int fanCount);
	IPrimarySponsorInfo GetCurrentPrimarySponsor();
	ISecondarySponsorInfo GetCurrentSecondarySponsorForSlot(ISecondarySlotInfo slot);
	/// <summary>
	/// The payout depends on both the sponsor and the slot it sits in, so the same sponsor can be
	/// priced per slot.
	/// </summary>
	int GetSlotModifiedSponsorPayout(ISecondarySponsorInfo info, ISecondarySlotInfo slot);
	/// <summary>
	/// Checks one challenge type against a single participant's entry in the race results.
	/// </summary>
	bool WasChallengeCompleted(SponsorChallengeType challenge, ISPRaceResults raceResults, ParticipantId id);

	void SetPrimarySponsor(SponsorId id);
	void SetSecondarySponsorForSlot(SponsorId id, ISecondarySlotInfo slot);

	SponsorAssetLocator[] GetPrimaryAssetLocators(bool include_current = true);
	SponsorAssetLocator GetCurrentPrimaryAssetLocator();
	SponsorAssetLocator[] GetSecondaryAssetLocators();
}
