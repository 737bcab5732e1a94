using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.NG {
/// <summary>
/// Where the join reply says the game's title server listens for this user's key. The version and
/// chat settings are passed in too and are not kept.
/// </summary>
internal class StaticConnectionData {
  public readonly string host;
  public readonly int port;
  public readonly int key;

  public StaticConnectionData(JoinResponse r, uint version, bool chat, int chat_user) {
    host = r.host;
    port = r.port;
    key = r.key;
  }
}

/// <summary>
/// The UDP link to the title server. Datagrams are [kind][key][payload]: pings (1) carry the local
/// clock and come back with the server's, race data (2) goes between the packet handler and the
/// other players. The clock offset is taken from the latest ping, half its round trip after it left.
/// </summary>
internal class TitleConnection : ITitleConnection, ISynchronizer, ITitleConnectionClock {
  const byte PING = 1;
  const byte DATA = 2;

  private readonly UdpClient m_udp;
  private readonly StaticConnectionData m_cd;
  private readonly IPacketHandler m_ph;
  private readonly Stopwatch m_clock = Stopwatch.StartNew();
  private readonly FrameworkNetPacket m_in = new FrameworkNetPacket();
  private readonly FrameworkNetPacket m_out = new FrameworkNetPacket();
  private long m_clock_base;
  private long m_last_ping = -1000000;
  private bool m_synced;
  private int m_rtt;
  private long m_offset;

  private TitleConnection(UdpClient u, StaticConnectionData cd, IPacketHandler ph) {
    m_udp = u;
    m_cd = cd;
    m_ph = ph;
  }

  /// <summary>
  /// Null when no socket could be made for the server's address.
  /// </summary>
  public static ITitleConnection Create(StaticConnectionData cd, IPacketHandler ph) {
    try {
      UdpClient u = new UdpClient();
      u.Connect(cd.host, cd.port);
      return new TitleConnection(u, cd, ph);
    } catch (SocketException) {
      return null;
    }
  }

  private long now() { return m_clock.ElapsedMilliseconds; }

  private void send(byte kind, byte[] payload, int len) {
    byte[] d = new byte[5 + len];
    d[0] = kind;
    BitConverter.GetBytes(m_cd.key).CopyTo(d, 1);
    Array.Copy(payload, 0, d, 5, len);
    m_udp.Send(d, d.Length);
  }

  private void on_pong(byte[] d) {
    long client_ms = BitConverter.ToUInt32(d, 1);
    m_rtt = (int)(now() - client_ms);
    m_offset = BitConverter.ToUInt32(d, 5) - (client_ms + m_rtt / 2);
    m_synced = true;
  }

  public IWWWError Update() {
    try {
      while (m_udp.Available > 0) {
        IPEndPoint ep = null;
        byte[] d = m_udp.Receive(ref ep);
        if (d.Length >= 9 && d[0] == PING) {
          on_pong(d);
        } else if (d.Length >= 1 && d[0] == DATA) {
          m_in.len = Math.Min(d.Length - 1, m_in.data.Length);
          Array.Copy(d, 1, m_in.data, 0, m_in.len);
          IWWWError e = m_ph.HandleIncomingPacket(m_in);
          if (e != null) return e;
        }
      }
    } catch (SocketException) {
      return new TransportError("Lost the connection to the race server.");
    }
    return null;
  }

  /// <summary>
  /// Pings once a second and sends what the packet handler has ready.
  /// </summary>
  public IWWWError FixedUpdate() {
    try {
      long t = now();
      if (t - m_last_ping >= 1000) {
        m_last_ping = t;
        send(PING, BitConverter.GetBytes((uint)t), 4);
      }
      if (m_ph.MakeOutgoingPacket(m_out)) {
        send(DATA, m_out.data, m_out.len);
      }
    } catch (SocketException) {
      return new TransportError("Lost the connection to the race server.");
    }
    return null;
  }

  public ISynchronizer Synchronizer() { return this; }

  public void Dispose() { m_udp.Close(); }

  public void StartSync() { m_synced = false; }

  public bool IsSynced() { return m_synced; }

  public int GetLat2Way() { return m_rtt; }

  public bool ConvertServerToLocalMS(out uint local_ms, uint server_ms) {
    local_ms = 0;
    if (!IsSynced()) return false;
    local_ms = (uint)(server_ms - m_offset - m_clock_base);
    return true;
  }

  public ITitleConnectionClock Clock() { return this; }

  uint ITitleConnectionClock.ElapsedMilliseconds() { return (uint)(now() - m_clock_base); }

  void ITitleConnectionClock.Reset() { m_clock_base = now(); }
}
}
