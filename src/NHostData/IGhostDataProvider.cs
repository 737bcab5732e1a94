/*
 * Supplies the ghost line frame array and a ghost line time.
 */
namespace NHostData
{
    public interface IGhostDataProvider
    {
        GhostLineFrame[] GetGhostLineFrames();
        float GetGhostLineTime();
    }
}
