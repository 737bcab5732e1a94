/*
 * Whether a challenge popup button is shown or hidden.
 */
namespace DORNEMEX.UI.Screens.Popups.MachChallenge_Popup
{
    public enum Challenge_PopupButtonState
    {
        SHOW,
        HIDE
    }
}
