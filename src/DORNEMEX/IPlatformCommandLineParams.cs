/*
 * Reports one command line choice: whether graphics settings should be reset.
 */
namespace DORNEMEX
{
    public interface IPlatformCommandLineParams
    {
        bool ShouldResetGraphics();
    }
}
