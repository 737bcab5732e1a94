
/*
 * Progress reporter that discards every progress value it is given.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullPlatformProgress : IPlatformProgress
    {
        public void UpdateProgress(float progress) {}
    }
}
