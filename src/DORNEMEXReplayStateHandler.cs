using System;
using UnityEngine;

/// <summary>
/// Replay helper class for a situation where you have some variable state that changes rarely that you want to 
/// intercept during replay playback.
/// </summary>
class DORNEMEXReplayStateHandler<UserState> : IReplayableElement where UserState : class
{
    /// <summary>
    /// Called during playback with the state recorded at or before the current tick.
    /// </summary>
    public delegate void UpdateUserStateFunc(UserState u);

    /// <summary>
    /// Change event, tagged with a recording tick (provided by DORNEMEXReplayController -- you don't need to worry about if
    /// this is used during streams you move forward one tick per update()).
    /// </summary>
    private class StateChangeEvent
    {
        public int tick;
        public UserState p;

        public StateChangeEvent(int tick, UserState p)
        {
            this.tick = tick;
            this.p = p;
        }
    }

    /// <summary>
    /// The handler does not keep the initial state; only pushed changes are recorded, and the
    /// oldest drop out once max_state_change_events is exceeded.
    /// </summary>
    private CircularBuffer<StateChangeEvent> m_buffer;

    // user callback
    UpdateUserStateFunc m_update_us_f;

    // state change event that we'll attach the next tick to.
    UserState m_pending_state;

    public DORNEMEXReplayStateHandler(int max_state_change_events, UpdateUserStateFunc f)
    {
        m_buffer = new CircularBuffer<StateChangeEvent>(max_state_change_events);
        m_update_us_f = f;
        // Registers in the constructor, so the replay controller and game master must exist when
        // this is built.
        install_handlers();
        reset();
    }

    private void install_handlers()
    {
        // register for both restarts / race mode resets and replay triggers
        DORNEMEXReplayController.GetGlobal().StatusListener +=  notify_replay_status;
        DORNEMEXReplayController.GetGlobal().Register(this);

        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
    }

    private void reset()
    {
        m_buffer.Reset();
        m_pending_state = null;
    }

    private void notify_new_race_mode(PhysType.RaceMode rm)
    {
        reset();
    }

    private void notify_replay_status(bool is_replay)
    {
        if (!is_replay)
            reset();
    }

    /// <summary>
    /// Find the (preferably) exact (or m_buffer.Count -1/0 if we are past the beginning/final packet.) for a replay.
    /// IE this is like the m_buffer idx of the state machine when it was recording at that tick.
    /// </summary>
    private int get_packet_idx_for_tick(int absolute_tick)
    {
        // some sanity checks for the simplest cases (ie no replay support, or game is further along than the replay)
        if (!m_buffer.ContainsAnyElements())
            return -1;

        // below some tick -- our global model is running ahead of our replay.
        // we have some replay, but the game has advanced ahead (invisible model) .
        // in this case, we are just observing a packet in the past.
        var first = m_buffer.GetByIndex(0);
        if (absolute_tick <= first.tick)
            return 0;

        // if you query for a future tick, you're way off. This happens in middle and end of race replays. 
        int last_idx = m_buffer.Count() - 1;
        var last = m_buffer.GetByIndex(last_idx);
        if (absolute_tick >= last.tick)
            return last_idx;

        // reserved stuff for some interpolation in some other uses --  packets might not be exactly 1 tick away.
        var k = m_buffer.BinarySearch<int>(absolute_tick, (key, o) => key - o.tick);

        // found an exact match
        if (k >= 0)
            return k;

        // didn't find a match.
        int begin = -k - 1;
        DORNEMEXDebug.Assert(begin >= 0 && begin < m_buffer.Count());
        DORNEMEXDebug.Assert(begin < m_buffer.Count() - 1);
        // The insertion point lands on the change recorded before the tick, so the state in force
        // at that time is returned.
        return begin;
    }

    //
    // IReplayableElement
    //

    void IReplayableElement.UpdateRecording(int tick)
    {
        if (m_pending_state != null)
        {
            m_buffer.Add(new StateChangeEvent(tick, m_pending_state));
            m_pending_state = null;
        }
    }

    void IReplayableElement.UpdatePlayback(int tick)
    {
        var packet_idx = get_packet_idx_for_tick(tick);
        if (packet_idx < 0)
            return;
        
        // The callback fires every playback tick, even when the state is unchanged.
        m_update_us_f(m_buffer.GetByIndex(packet_idx).p);
    }

    //
    // callers
    //

    public void PushStateChangeEvent(UserState u)
    {
        // The change is tagged with the next recording tick rather than the current one.
        m_pending_state = u;
    }
}
