/*
 * Identifies a car appearance by a string value. It supplies fixed ids for the career, pace car
 * and invalid appearances, one local custom player id per league, and generated ids for networked
 * custom appearances. Outside code gets ids only from these members or from serialization, since
 * the string constructor is private. Ids compare by string value through the base id type.
 */
using UnityEngine;

[System.Serializable]
public class CarAppearanceId : BaseIdType<string, CarAppearanceId> {
	private static readonly CarAppearanceId CUSTOM_PLAYER_CUP_ID = new CarAppearanceId("CUSTOM_PLAYER_CUP_ID");
	private static readonly CarAppearanceId CUSTOM_PLAYER_XFINITY_ID = new CarAppearanceId("CUSTOM_PLAYER_XFINITY_ID");
	private static readonly CarAppearanceId CUSTOM_PLAYER_TRUCK_ID = new CarAppearanceId("CUSTOM_PLAYER_TRUCK_ID");

	private const string NET_CUSTOM_APPEARANCE_PREFIX = "CUSTOM_NET_";

	public static readonly CarAppearanceId CAREER_ID = new CarAppearanceId("CAREER_CAR_APPEARANCE");
	public static readonly CarAppearanceId PACE_CAR_ID = new CarAppearanceId("PACE_CAR_APPEARANCE");
	public static readonly CarAppearanceId INVALID_ID = new CarAppearanceId("INVALID_APPEARANCE");

	public CarAppearanceId() {
		// For serialization
	}
	private CarAppearanceId(string val)
		: base(val) {}

	/// <summary>
	/// A null id compares unequal to all three ids, so the result is false.
	/// </summary>
	public static bool IsLocalCustomAppearanceId(CarAppearanceId id) {
		return
			id == CUSTOM_PLAYER_TRUCK_ID ||
			id == CUSTOM_PLAYER_XFINITY_ID ||
			id == CUSTOM_PLAYER_CUP_ID ||
			false;
	}

	public static CarAppearanceId GetLocalCustomAppearanceId(DORNEMEX.LeagueType l) {
		switch (l) {
		case DORNEMEX.LeagueType.CUP:
			return CUSTOM_PLAYER_CUP_ID;
		case DORNEMEX.LeagueType.XFINITY:
			return CUSTOM_PLAYER_XFINITY_ID;
		case DORNEMEX.LeagueType.TRUCK:
			return CUSTOM_PLAYER_TRUCK_ID;
		default:
			// Returning CUSTOM_PLAYER_CUP_ID would probably make the most sense here, but either is fine.
			return CUSTOM_PLAYER_CUP_ID;
		}
	}

	/// <summary>
	/// The prefix already ends in an underscore, so index 3 gives CUSTOM_NET_-3 and index -2 gives
	/// CUSTOM_NET_--2.
	/// </summary>
	public static CarAppearanceId CreateNetCustomAppearanceId(int idx) {
		return new CarAppearanceId(string.Format("{0}-{1}", NET_CUSTOM_APPEARANCE_PREFIX, idx));
	}

	/// <summary>
	/// The check goes through ToString on the stored value, so both the id and its value must be
	/// non-null.
	/// </summary>
	public static bool IsNetCustomAppearanceId(CarAppearanceId id) {
		return id.ToString().StartsWith(NET_CUSTOM_APPEARANCE_PREFIX);
	}
}
