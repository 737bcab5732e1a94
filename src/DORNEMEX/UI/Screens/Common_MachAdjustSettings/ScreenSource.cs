/*
 * Screen origins INTRO through CAREER, valued 0 to 4, with NONE last at 5.
 */
namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
	public enum ScreenSource
	{
		INTRO = 0,
		OPTIONS,
		RACE,
		CHAMPIONSHIP,
		CAREER,
		NONE
	}
}
