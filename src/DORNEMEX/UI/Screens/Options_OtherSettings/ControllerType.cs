/*
 * Input device choice: WHEEL at 0, GAMEPAD at 1.
 */
namespace DORNEMEX.UI.Screens.Options_OtherSettings
{
    public enum ControllerType
    {
        WHEEL,
        GAMEPAD
    }
}
