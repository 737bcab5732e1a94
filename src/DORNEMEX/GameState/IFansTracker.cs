/*
 * Reads the fan count and adds to it; there is no call to subtract.
 */
namespace DORNEMEX.GameState
{
    public interface IFansTracker
    {
        int GetFanCount();
        void AddFans(int amt);
    }
}
