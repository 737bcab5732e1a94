
/*
 * Command-line parameters that never ask for a graphics reset.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullPlatformCommandLineParams : IPlatformCommandLineParams
    {
        bool    IPlatformCommandLineParams.ShouldResetGraphics() { return false; }
    }
}
