/*
 * Requests, times and completes synchronization points identified by SyncPointType.
 */
namespace DORNEMEX.NG{
public interface ISyncPointHandler {
void ResetSyncPoints();
void RequestSyncPoint(NG.SyncPointType t);
uint GetMillisecondsUntilPoint(NG.SyncPointType t, ISynchronizer s);
void NotifySyncPointComplete(NG.SyncPointType t);
}
}
