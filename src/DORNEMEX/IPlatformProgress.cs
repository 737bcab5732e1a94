/*
 * Passes a single float progress value to the platform.
 */
namespace DORNEMEX
{
    public interface IPlatformProgress
    {
        void UpdateProgress(float progress);
    }
}
