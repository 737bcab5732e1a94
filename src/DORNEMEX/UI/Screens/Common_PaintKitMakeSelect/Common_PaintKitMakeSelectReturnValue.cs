/*
 * Make selection result; NONE at 0 comes before the three makes.
 */
namespace DORNEMEX.UI.Screens.Common_PaintKitMakeSelect
{
    public enum Common_PaintKitMakeSelectReturnValue
    {
        NONE,
        FORD,
        CHEVY,
        TOYOTA
    }
}
