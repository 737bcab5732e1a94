using WebAPI;

namespace DORNEMEX.NG {
/// <summary>
/// Hands race packets between the title connection and the physics library, and keeps the
/// server time of each requested sync point once a packet brings it.
/// </summary>
internal class PacketHandler : IPacketHandler, ISyncPointHandler {
  // A sync point is set a few seconds ahead, so that it reaches every player.
  const int SYNC_POINT_LEAD_MS = 3000;
  // The "not yet" value NetGameConnection returns.
  const uint NOT_YET_MS = 1000000u;

  private readonly int[] m_ids = { -1, -1 };
  private readonly uint[] m_server_ms = new uint[2];
  private readonly bool[] m_known = new bool[2];

  public void ResetSyncPoints() {
    for (int i = 0; i < m_ids.Length; ++i) {
      m_ids[i] = -1;
      m_known[i] = false;
    }
  }

  public void RequestSyncPoint(SyncPointType t) {
    m_ids[(int)t] = PhysDLL.MultiRequestNewSyncPoint(SYNC_POINT_LEAD_MS);
    m_known[(int)t] = false;
  }

  public uint GetMillisecondsUntilPoint(SyncPointType t, ISynchronizer s) {
    uint local_ms;
    if (!m_known[(int)t] || !s.ConvertServerToLocalMS(out local_ms, m_server_ms[(int)t])) return NOT_YET_MS;
    uint now = s.Clock().ElapsedMilliseconds();
    return local_ms > now ? local_ms - now : 0u;
  }

  public void NotifySyncPointComplete(SyncPointType t) {
    PhysDLL.MultiNotifySyncPoint(m_ids[(int)t]);
  }

  public IWWWError HandleIncomingPacket(FrameworkNetPacket pw) {
    PhysType.SyncPointPair sp = new PhysType.SyncPointPair();
    sp.sync_id = -1;
    if (PhysDLL.MultiReceivePacket(pw, ref sp) == PhysType.MultiReceivePacketResult.FAILED) {
      return new TransportError("Received a bad race packet.");
    }
    for (int i = 0; i < m_ids.Length; ++i) {
      if (sp.sync_id >= 0 && sp.sync_id == m_ids[i]) {
        m_server_ms[i] = sp.server_ms;
        m_known[i] = true;
      }
    }
    return null;
  }

  public bool MakeOutgoingPacket(FrameworkNetPacket pw) {
    return PhysDLL.MultiSendPacket(pw);
  }
}
}
