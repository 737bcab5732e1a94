using UnityEngine;
using DORNEMEX.TrackSupport;

/// <summary>
/// A class that "streams" replay packets.
/// This treats a distinct replay feature as a monotonically increasing timestream that is sampled at some constant
/// rate. Exact ticks do not need to be described.
/// 
/// These streams are (logically) not independent of DORNEMEXReplayController -- they depend on the fact that ticks are
/// a) monotonic. 
/// b) are monotonically increasing.
/// 
/// If we wanted to make totally independent objects here, this class can be augmented with an optional "tick" field
/// that can be provided for independent "streams".
/// 
/// This class also contains quite a bit of knowledge about the relationship between the physics simulation 
/// rate and the replay controller frame (as the amount of ticks are the same, IE 60). 
/// Since your frame rate during replay might be less than the simulation rate, it might make sense to split this
/// class up (or the client provide access to more info) in order to do accurate
/// replays.
/// 
/// All this code bent over backwards to make this as GC friendly as possible, which isn't that friendly with
/// user-defined packets.
/// </summary>
class SingleObjectConstantRateInterpolatedReplayStream<ReplayPacket> 
    where ReplayPacket : class, IMGIInterpolatable<ReplayPacket>
{
    // should this be more global?
    const int TICKS_PER_SEC             = 60;
    /// <summary>
    /// 60 / 10 = 6 ticks per packet, so ten packets are stored per second.
    /// </summary>
    const int TICKS_PER_REPLAY_PACKET   = TICKS_PER_SEC / 10;

    // maximum amount of time we'll ever record for replay
    const int MAX_DURATION_MINUTES      = 30;
    const int MAX_DURATION_SEC          = MAX_DURATION_MINUTES * 60;
    /// <summary>
    /// 30 min * 60 s * 60 ticks / 6 = 18000 packets, the most that can be held before the oldest is
    /// dropped.
    /// </summary>
    const int MAX_PACKETS               = MAX_DURATION_SEC * TICKS_PER_SEC / TICKS_PER_REPLAY_PACKET;

    private int                         m_start_tick, m_prev_tick;
    private CircularBuffer<ReplayPacket> m_buffer;

    public SingleObjectConstantRateInterpolatedReplayStream()
    {
        m_buffer = new CircularBuffer<ReplayPacket>(MAX_PACKETS);
        Reset();
    }

    /// <summary>
    /// Clear out state and prepare for recording the start of a new race.
    /// </summary>
    public void Reset()
    {
        m_buffer.Reset();
        // -1 marks "nothing recorded", which makes ShouldAdd accept any tick for the first packet.
        m_start_tick = -1;
        m_prev_tick = -1;
    }

    /// <summary>
    /// query if a particular absolute tick / game timestep should add a new replay packet
    /// </summary>
    public bool ShouldAdd(int tick)
    {
        // Later packets are only accepted on multiples of 6 ticks counted from the first recorded
        // tick.
        return (m_start_tick < 0) || ((tick - m_start_tick) % TICKS_PER_REPLAY_PACKET == 0);
    }

    /// <summary>
    /// Add a new replay packet.
    /// </summary>
    public void Add(int tick, ReplayPacket rp)
    {
        DORNEMEXDebug.Assert(ShouldAdd(tick));

        if (m_start_tick < 0)
            m_start_tick = tick;

        else
        {
            // we should be getting added at some tick interval.
            DORNEMEXDebug.Assert(tick - m_prev_tick == TICKS_PER_REPLAY_PACKET);

            // where we started and where we are should also be integer multiples
            DORNEMEXDebug.Assert((tick - m_start_tick) % TICKS_PER_REPLAY_PACKET == 0);
        }

        // if we've wrapped, then we are dropping the first packet. So recompute what the real "start tick" is.
        if (m_buffer.Add(rp) == CircularBuffer<ReplayPacket>.AddResult.OverwrittenOldElement)
            m_start_tick = m_start_tick + TICKS_PER_REPLAY_PACKET;

        // record the last tick we recorded in order to signal to the client that they are reading the correct number
        // of packets due to the fence assertions contained in this file.
        m_prev_tick = tick;
    }

    /// <summary>
    /// Can we query at least one value for replay playback?
    /// </summary>
    public bool CanGet()
    {
        // if we have at least one packet we are fine
        return m_buffer.ContainsAnyElements();
    }

    /// <summary>
    /// Interpolate a replay packet. For interpolation purposes, your timestream starts at 0, and is sampled on
    /// multiples of TICKS_PER_REPLAY_PACKET. 
    /// 
    /// As long as this is called on every monotonic timestep, Get() will figure out where you left off the last time
    /// it was called in replay playback feature.
    /// </summary>
    public ReplayPacket Get(int absolute_tick)
    {
        DORNEMEXDebug.Assert(CanGet());
        DORNEMEXDebug.Assert(absolute_tick >= 0);

        // Ticks before the first packet clamp to it. Example: start 100, tick 115 gives offset 15,
        // packet 2, fraction 3/6 = 0.5.
        int offset_tick_now = absolute_tick - m_start_tick;
        if (offset_tick_now <= 0)
            return m_buffer.GetByIndex(0);

        int pkt_idx = offset_tick_now / TICKS_PER_REPLAY_PACKET;

        // we are done playing back. Return the last packet.
        if (pkt_idx >= m_buffer.Count() - 1)
            return m_buffer.GetByIndex(m_buffer.Count() - 1);

        // we are somewhere inside a replay packet. Calculate how far through it we are so we can interpolate.
        int offset_into_packet = offset_tick_now % (TICKS_PER_REPLAY_PACKET);
        float t_frac = (float)offset_into_packet / TICKS_PER_REPLAY_PACKET;

        var a = m_buffer.GetByIndex(pkt_idx);
        var b = m_buffer.GetByIndex(pkt_idx + 1);
        return a.Interpolate(b, t_frac);
    }
}





/// <summary>
/// Similar to SingleObjectConstantRateInterpolatedReplayStream, but the player provides the tick value that the stream
/// lead to, rather than the streams generating ticks.
/// </summary>
class SingleObjectVariableRateInterpolatedReplayStream<Packet> where Packet : IMGIInterpolatable<Packet>
{
    /// <summary>
    /// Unknown exists only as the state after Reset, so the first Add always passes ShouldAdd.
    /// </summary>
    public enum Status {  Asleep, Awake, Unknown };

    private class ReplayPacket
    {
        // the replay tick we recorded the packet at
        public int tick;

        // status of silly rigidbodies who want to sleep(). This is maintained regardless of whether or not the rb
        // has work to do this frame.
        public Status status;

        // payload.
        public Packet p;

        public ReplayPacket(int tick, Status status, Packet p)
        {
            this.tick = tick;
            this.status = status;
            this.p = p;
        }
    }

    // same computation as in the constant rate interpolated replay stream. We can redo the computation, if that
    // class also needs to know like 32 individual player states. In this specific case (track replay) we just have
    // 21 (ish) states, so we can just use one buffer.
    const int MAX_PACKETS = 512;
    /// <summary>
    /// Awake bodies are sampled every 6 ticks; packets also land off this grid whenever sleep
    /// status flips.
    /// </summary>
    const int TICKS_PER_REPLAY_PACKET = 6;

    private CircularBuffer<ReplayPacket> m_buffer;
    private Status    m_status;
    /// <summary>
    /// While asleep no packets are added, so m_prev_tick holds the tick of the last packet, not the
    /// current tick.
    /// </summary>
    private int       m_prev_tick;     // used for asleep rigidbodies

    public SingleObjectVariableRateInterpolatedReplayStream()
    {
        m_buffer = new CircularBuffer<ReplayPacket>(MAX_PACKETS);
    }

    public static Status GetRigidbodyStatus(Rigidbody rb)
    {
        return rb.IsSleeping() ? Status.Asleep : Status.Awake;
    }

    public void Reset()
    {
        m_buffer.Reset();
        m_status = Status.Unknown;
        m_prev_tick = -1;            // doesn't actually matter because of how ShouldAdd behaves on the first frame
    }

    public bool ShouldAdd(int tick, Status s)
    {
        DORNEMEXDebug.Assert(s != Status.Unknown);
        // Any change in sleep status records a packet at once, so a body that wakes is captured on
        // that very tick.
        if (s != m_status)
            return true;

        // while awake we record the packet at a constant rate. Asleep things don't move, so nothing is recorded
        // until the status changes again.
        return (m_status == Status.Awake) && tick - m_prev_tick == TICKS_PER_REPLAY_PACKET;
    }

    public void Add(int tick, Status s, Packet rp)
    {
        DORNEMEXDebug.Assert(ShouldAdd(tick, s));
        DORNEMEXDebug.Assert(s != Status.Unknown);
        // The circular buffer overwrites the oldest packet silently once 512 are stored, so older
        // playback clamps to the oldest left.
        m_buffer.Add(new ReplayPacket(tick, s, rp));
        m_prev_tick = tick;
        m_status = s;
    }

    public bool CanGet()
    {
        // if there are any entries in the buffer
        return m_buffer.ContainsAnyElements();
    }

    public Packet Get(int absolute_tick)
    {
        DORNEMEXDebug.Assert(CanGet());
        DORNEMEXDebug.Assert(absolute_tick >= 0);

        // below some tick -- our global model is running ahead of our replay.
        // we have some replay, but the game has advanced ahead (invisible model) .
        // in this case, we are just observing a packet in the past.
        var first = m_buffer.GetByIndex(0);
        // Ticks outside the recorded range clamp to the first or last packet; nothing is
        // extrapolated.
        if (absolute_tick <= first.tick)
            return first.p;

        // if you query for a future tick, you're way off. This happens in middle and end of race replays. 
        var last = m_buffer.GetByIndex(m_buffer.Count() - 1);
        if (absolute_tick >= last.tick)
            return last.p;

        // we need to find two packets in the timestream, bracketing the absolute tick we were looking for.
        // we look for the packet with tick closest to the absolute tick we are searching for, 
        // but round down, as we don't have the logic to extrapolate.
        // we can binary search through the buffer because we are sorted on tick.
        var k = m_buffer.BinarySearch<int>(absolute_tick, (key, o) => key - o.tick);

        // found an exact match
        if (k >= 0)
            return m_buffer.GetByIndex(k).p;

        // didn't find a match.
        int begin = -k - 1;
        DORNEMEXDebug.Assert(begin >= 0 && begin < m_buffer.Count());
        DORNEMEXDebug.Assert(begin < m_buffer.Count() - 1);


        var r0 = m_buffer.GetByIndex(begin);

        // a sleeping rigidbody hasn't moved since this packet.
        if (r0.status == Status.Asleep)
            return r0.p;

        var r1 = m_buffer.GetByIndex(begin + 1);

        // where we are between our two "bracketed" packets,
        float t_frac = (absolute_tick - r0.tick) / (float)(r1.tick - r0.tick);
        return r0.p.Interpolate(r1.p, t_frac);
    }
}














/// <summary>
/// Replay helper class for generic rigidbodies.
/// </summary>
class DORNEMEXRigidBodyReplayHelper : MonoBehaviour, IReplayableElement
{
    // our replay packets. Variable rate.
    SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket> m_stream;

    private Rigidbody               m_rb;

    private class SimpleTransformReplayPacket : IMGIInterpolatable<SimpleTransformReplayPacket>
    {
        public Vector3 position;
        public Quaternion rotation;
        public SimpleTransformReplayPacket(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }

        public SimpleTransformReplayPacket(Transform src)
        {
            this.position = src.position;
            this.rotation = src.rotation;
        }

        SimpleTransformReplayPacket IMGIInterpolatable<SimpleTransformReplayPacket>.Interpolate(SimpleTransformReplayPacket b, float t)
        {
            var p = Vector3.Lerp(this.position, b.position, t);
            // Quaternion.Lerp normalizes its result, which is enough between samples only a few
            // ticks apart.
            var r = Quaternion.Lerp(this.rotation, b.rotation, t);

            return new SimpleTransformReplayPacket(p, r);
        }

        public void UpdateTargetTransform(Transform dst)
        {
            dst.position = this.position;
            dst.rotation = this.rotation;
        }
    }

    //
    // MonoBehaviour methods
    //

    private void Awake()
    {
        m_rb = GetComponent<Rigidbody>();
        m_stream = new SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket>();
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
    }

    private void do_late_start()
    {
        // register for both restarts / race mode resets and replay triggers
        DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
        DORNEMEXReplayController.GetGlobal().Register(this);

        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
    }

    private void notify_new_race_mode(PhysType.RaceMode rm)
    {
        m_stream.Reset();
    }

    private void notify_replay_status(bool is_replay)
    {
        // The stream is cleared on leaving replay, so a replay can only be viewed once.
        if (!is_replay)
            m_stream.Reset();
    }

    //
    // IReplayableElement
    //

    void IReplayableElement.UpdateRecording(int tick)
    {
        var s = SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket>.GetRigidbodyStatus(m_rb);
        if (m_stream.ShouldAdd(tick, s))
            m_stream.Add(tick, s, new SimpleTransformReplayPacket(transform));
    }

    void IReplayableElement.UpdatePlayback(int tick)
    {
        // Playback does nothing until at least one packet was recorded, leaving the transform
        // where it is.
        if (m_stream.CanGet())
            m_stream.Get(tick).UpdateTargetTransform(transform);
    }
}
