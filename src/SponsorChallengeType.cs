/// <summary>
/// Secondary sponsor challenge kinds: finishing-place thresholds 0 to 8, lap-based goals 9 to 11,
/// and qualifying goals 12 to 14.
/// </summary>
public enum SponsorChallengeType : int
{
	SECONDARY_FIRST_PLACE = 0,
	SECONDARY_TOP_THREE = 1,
	SECONDARY_TOP_FIVE = 2,
	SECONDARY_TOP_TEN = 3,
	SECONDARY_TOP_FIFTEEN = 4,
	SECONDARY_TOP_TWENTY = 5,
	SECONDARY_TOP_TWENTY_FIVE = 6,
	SECONDARY_TOP_THIRTY = 7,
	SECONDARY_TOP_THIRTY_FIVE = 8,
	SECONDARY_LED_LAP = 9,
	SECONDARY_FASTEST_LAP = 10,
	SECONDARY_MOST_LAPS_LED = 11,
	SECONDARY_POLE_QUALIFY = 12,
	SECONDARY_QUALIFY_TOP_TWENTY = 13,
	SECONDARY_QUALIFY_TOP_TEN = 14,
}
