using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.NG {
/// <summary>
/// What the join reply says about the game's title server, with the chat settings for this user.
/// </summary>
internal class StaticConnectionData {
  public readonly string game_id;
  public readonly string host;
  public readonly int port;
  public readonly int key;
  public readonly uint title_version;
  public readonly bool enable_chat;
  public readonly int chat_user_id;

  public StaticConnectionData(JoinResponse r, uint version, bool chat, int chat_user) {
    game_id = r.game_id;
    host = r.host;
    port = r.port;
    key = r.key;
    title_version = version;
    enable_chat = chat;
    chat_user_id = chat_user;
  }
}

/// <summary>
/// The UDP link to the title server. Datagrams are [kind][key][payload]: pings (1) carry the local
/// clock and come back with the server's, race data (2) goes between the packet handler and the
/// other players. The clock offset is taken from the ping with the shortest round trip.
/// </summary>
internal class TitleConnection : ITitleConnection, ISynchronizer, ITitleConnectionClock {
  const byte PING = 1;
  const byte DATA = 2;
  const int SYNC_SAMPLES = 5;

  private readonly UdpClient m_udp;
  private readonly StaticConnectionData m_cd;
  private readonly IPacketHandler m_ph;
  private readonly Stopwatch m_clock = Stopwatch.StartNew();
  private readonly FrameworkNetPacket m_in = new FrameworkNetPacket();
  private readonly FrameworkNetPacket m_out = new FrameworkNetPacket();
  private long m_clock_base;
  private long m_last_ping = -1000000;
  private bool m_syncing;
  private int m_samples;
  private int m_best_rtt = int.MaxValue;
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
    long server_ms = BitConverter.ToUInt32(d, 5);
    int rtt = (int)(now() - client_ms);
    if (!m_syncing) return;
    ++m_samples;
    if (rtt < m_best_rtt) {
      m_best_rtt = rtt;
      m_offset = server_ms - (client_ms + rtt / 2);
    }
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
  /// Pings every second, or ten times a second while syncing, and sends what the packet handler
  /// has ready.
  /// </summary>
  public IWWWError FixedUpdate() {
    try {
      long t = now();
      if (t - m_last_ping >= ((m_syncing && m_samples < SYNC_SAMPLES) ? 100 : 1000)) {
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

  public void StartSync() {
    m_syncing = true;
    m_samples = 0;
    m_best_rtt = int.MaxValue;
  }

  public bool IsSynced() { return m_syncing && m_samples >= SYNC_SAMPLES; }

  public int GetLat2Way() { return m_best_rtt; }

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
