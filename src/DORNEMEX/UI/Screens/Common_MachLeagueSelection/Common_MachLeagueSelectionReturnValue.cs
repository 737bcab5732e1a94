/*
 * League selection result; NONE at 0 comes before the three leagues.
 */
namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    public enum Common_MachLeagueSelectionReturnValue
    {
        NONE,
        CUP,
        XFINITY,
        TRUCK
    }
}
