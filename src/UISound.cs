/// <summary>
/// UI sound cues numbered 0 to 30; Count is an ordinary member with value 5, not the total, and
/// members after it continue the numbering.
/// </summary>
public enum UISound : int
{
	None = 0,
	Action = 1,
	AltAction = 2,
	Back = 3,
	Bonk = 4,
	Count = 5,
	GoalPassed = 6,
	PageFlip = 7,
	Pause = 8,
	PopupPresent = 9,
	PopupUnpresent = 10,
	PositionIncrease = 11,
	PresentBig = 12,
	PresentLong = 13,
	Present = 14,
	Purchase = 15,
	Select = 16,
	Tadah = 17,
	Unpause = 18,
	Unpresent = 19,
	Warning = 20,
	SliderMove = 21,
	Achievement = 22,
	popup_close = 23,
	numberUpdate = 24,
	Popup_General = 25,
	Popup_Checkbox = 26,
	Notification = 27,
	Message2 = 28,
	CHAMPFanfareOne = 29,
	CHAMPFanfareTwo = 30,
}
