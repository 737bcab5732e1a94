/*
 * Drives replay recording and playback each fixed tick. Before playback starts, NotifyFixedUpdate
 * passes the tick to every registered element's UpdateRecording. After StartReplayPlaybackMode it
 * calls UpdatePlayback instead, and either reads the analog shuttle (Interactive) or loops the
 * replay when it ends (Background), while NotifyUpdate polls the fast-forward, rewind and pause
 * buttons. A static global points at the most recently constructed instance, and events report
 * playback on or off, shuttle steps and manual rewinds.
 */
using System.Collections.Generic;
using DORNEMEX.Input;


public class DORNEMEXReplayController
{
    // Types
    public enum ReplayMode
    {
        Interactive,
        Background
    }

    public delegate void ReplayStatusListener_f(bool is_playback);
    public event ReplayStatusListener_f StatusListener;

    public delegate void ReplayShuttleListener_f(float dt);
    public event ReplayShuttleListener_f ShuttleListener;

    public delegate void ReplayStartOverListener_f();
    public event ReplayStartOverListener_f RestartListener;

    // Data
    static DORNEMEXReplayController g_global;
    List<IReplayableElement> m_elements;
    bool m_is_playback_mode;
    bool m_enable_controls;
    ReplayMode m_mode;
    /// <summary>
    /// Highest tick reached during playback; -1 means none yet, so the first playback tick counts
    /// as new. Every rewind resets it.
    /// </summary>
    int m_replay_furthest_watched_tick = -1;
    /// <summary>
    /// True while recording, or during playback only on a tick beyond the furthest one already
    /// watched, so ticks replayed a second time report false.
    /// </summary>
    bool m_skids_allowed = true;

    // Functions
    public DORNEMEXReplayController()
    {
        m_elements = new List<IReplayableElement>(256);
        m_is_playback_mode = false;
        // Each new instance replaces the global; Destroy clears it only from the instance that
        // still holds it.
        g_global = this;
    }

    /// <summary>
    /// Viewport 0 decides; in blimp camera the shuttle, fast-forward and rewind inputs are ignored.
    /// </summary>
    bool in_blimpcam()
    {
        return DORNEMEXGameMaster.GetGlobal().GetCameraType(0) == PhysType.CameraTypeEnum.CAMERA_BLIMP;
    }

    void update_replay_shuttle(DORNEMEXPauseController pc)
    {
        var pc_ = DORNEMEX.InputSys.Global().GetPlayerControls(0);
        var pad = pc_.GetGameControllerState();

        if (!in_blimpcam())
        {
            var gp_input = pad.GetAnalog(GameAnalogControlType.REPLAY_SHUTTLE);
            // Rescales the stick magnitude from the 0.25..1 range onto 0..1 and keeps its sign,
            // e.g. input -0.625 gives -0.5.
            var gp_sign = DORNEMEXMath.SignOf(gp_input) * DORNEMEXMath.Map(0.25f, 1.0f, 0, 1, DORNEMEXMath.Abs(gp_input));

            if (DORNEMEXMath.Abs(gp_sign) > 0.001f)
            {
                // Any shuttle movement first pauses through the pause controller.
                pc.Pause();
                const float phys_dt_c = 1.0f / 60.0f;
                // Squared response with sign kept: for -0.5, (1/60) * 10 * 0.25 * -1 is about
                // -0.0417 per tick, and the same amount goes to ShuttleListener.
                float shuttle_amt = phys_dt_c * 10.0f * DORNEMEXMath.Square(gp_sign) * DORNEMEXMath.SignOf(gp_sign);
                PhysDLL.PhysReplayShuttle(shuttle_amt);

                if (ShuttleListener != null) {
                    ShuttleListener(shuttle_amt);
                }
            }

        }
    }

    void update_replay_controls(DORNEMEXPauseController pc)
    {
        var c = DORNEMEX.InputSys.Global().GetPlayerControls(0);

        var bl = in_blimpcam();
        {
            if (!bl)
            {
                if (c.ButtonHit(GameDigitalControlType.REPLAY_FF))
                {
                    PhysDLL.PhysReplayFastForward();
                    pc.Pause();
                }

                if (c.ButtonHit(GameDigitalControlType.REPLAY_REW))
                {
                    PhysDLL.PhysReplayRewind();
                    // A manual rewind resets skid tracking so the start can show skids again, then
                    // raises RestartListener.
                    m_replay_furthest_watched_tick = -1;
                    m_skids_allowed = true;

                    if (RestartListener != null)
                    {
                        RestartListener();
                    }
                }
            }

            // Pause works in blimp camera too, but is ignored once the replay has reached its end.
            if (c.ButtonHit(GameDigitalControlType.REPLAY_PAUSE) && !PhysDLL.PhysReplayIsAtEnd())
            {
                pc.TogglePaused();
            }
        }
    }

    /// <summary>
    /// Handler for the game master's restart event: leaves playback mode and tells StatusListener
    /// false, doing nothing if playback was not active.
    /// </summary>
    void notify_restart_new_race_mode(PhysType.RaceMode rm)
    {
        if (m_is_playback_mode)
        {
            m_is_playback_mode = false;

            if (StatusListener != null)
            {
                StatusListener(false);
            }
        }
    }

    /// <summary>
    /// Must be called for a race-mode restart to end playback mode.
    /// </summary>
    public void NotifyAwake()
    {
        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_restart_new_race_mode;
    }

    public void Destroy()
    {
        if (g_global == this)
        {
            g_global = null;
        }
    }

    public static DORNEMEXReplayController TryGlobal()
    {
        return g_global;
    }

    /// <summary>
    /// Asserts that an instance exists; TryGlobal returns null instead.
    /// </summary>
    public static DORNEMEXReplayController GetGlobal()
    {
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }

    public void Register(IReplayableElement e)
    {
        m_elements.Add(e);
    }

    /// <summary>
    /// Requires that playback is not already active. It pauses, sets the flag, notifies listeners,
    /// then begins playback in the physics library at its start and unpauses, always in Interactive
    /// mode.
    /// </summary>
    public void StartReplayPlaybackMode(DORNEMEXPauseController pc)
    {
        DORNEMEXDebug.Assert(!IsPlaybackMode());
        pc.Pause();
        m_is_playback_mode = true;

        if (StatusListener != null)
        {
            StatusListener(true);
        }

        PhysDLL.PhysReplayPlayBegin();
        PhysDLL.PhysReplayRewind();
        PhysDLL.PhysReplayResume();
        m_replay_furthest_watched_tick = -1;
        m_skids_allowed = true;
        pc.Unpause();
        m_mode = ReplayMode.Interactive;
    }

    public bool IsPlaybackMode()
    {
        return m_is_playback_mode;
    }

    public bool SkidsAllowed()
    {
        return m_skids_allowed;
    }

    public void SetReplayMode(ReplayMode m)
    {
        m_mode = m;
    }

    /// <summary>
    /// Background loop: at the end it rewinds and resumes without raising RestartListener,
    /// otherwise it keeps the pause controller unpaused.
    /// </summary>
    void ensure_replay_keeps_running(DORNEMEXPauseController pc)
    {
        if (PhysDLL.PhysReplayIsAtEnd())
        {
            PhysDLL.PhysReplayRewind();
            PhysDLL.PhysReplayResume();
            m_replay_furthest_watched_tick = -1;
            m_skids_allowed = true;
        }
        else if (pc.IsPaused())
        {
            pc.Unpause();
        }
    }

    public void NotifyFixedUpdate(DORNEMEXPauseController pc, int tick)
    {
        if (m_is_playback_mode)
        {
            // After ticks 10 and 11, shuttling back to 5 makes ticks 5 through 11 report no skids
            // until tick 12 is reached.
            if (tick > m_replay_furthest_watched_tick)
            {
                m_replay_furthest_watched_tick = tick;
                m_skids_allowed = true;
            }
            else
            {
                m_skids_allowed = false;
            }

            if (m_mode == ReplayMode.Interactive)
            {
                update_replay_shuttle(pc);
            }

            if (m_mode == ReplayMode.Background)
            {
                ensure_replay_keeps_running(pc);
            }

            for (int i = 0; i < m_elements.Count; i++)
            {
                m_elements[i].UpdatePlayback(tick);
            }
        }
        else
        {
            m_skids_allowed = true;
            for (int i = 0; i < m_elements.Count; i++)
            {
                m_elements[i].UpdateRecording(tick);
            }
        }
    }

    public void NotifyUpdate(DORNEMEXPauseController pc)
    {
        if (m_is_playback_mode)
        {
            update_replay_controls(pc);
        }
    }
}
