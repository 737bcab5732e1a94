/*
 * Keeps one Unity particle system in step with game pause, race restarts and replay scrubbing. The
 * constructor caps the particle count, allocates a scratch buffer of the same size and subscribes
 * to game master, pause and replay events. Race restarts, skipped cautions and replay status
 * changes clear the system. Pause toggles play and pause, or stops it when playing is turned off.
 * Replay shuttle deltas are quantised by ShuttleAccumulator into whole 1/60 s ticks before
 * particle lifetimes are shifted.
 */
using UnityEngine;

// This class contains logic to be able to pause and otherwise manage particle systems
// including sim-to-replay support.
public class DORNEMEXParticleSystemManager : IPauseListener
 {
    /// <summary>
    /// Turns arbitrary shuttle deltas into whole 1/60 s ticks and carries the remainder forward.
    /// For example, Add(0.02) makes acc 0.02, returns 1 and keeps about 0.0033 for the next call.
    /// </summary>
    private class ShuttleAccumulator
    {
        public const float DELTA_T = 1 / 60.0f;
        private float acc;
        private float last_dt;
        public ShuttleAccumulator()
        {
        }
        public int Add(float dt)
        {
            // A change of sign from the previous delta drops the leftover, so a forward remainder
            // is never spent on a backward step or the reverse.
            if((last_dt < 0) != (dt < 0))
            {
                  acc = 0;
            }
            last_dt = dt;
            acc += dt;
            if(DORNEMEXMath.Abs(acc) >= DELTA_T)
            {
                // The cast truncates toward zero, so a negative acc yields a negative tick count
                // and the remainder keeps the sign of acc.
                int v = (int) (acc / DELTA_T);
                acc -= v * DELTA_T;
                return v;
            }
            return 0;
        }
    }

    UnityEngine.ParticleSystem m_ps;
    UnityEngine.ParticleSystem.Particle[] m_temp_particles;
    ShuttleAccumulator m_shuttle_acc;
    bool m_should_play;

    public DORNEMEXParticleSystemManager(UnityEngine.ParticleSystem ps, int initial_max_particles)
    {
        m_ps = ps;
        var mod = ps.main;
        mod.maxParticles = initial_max_particles;
        m_shuttle_acc = new ShuttleAccumulator();
        // Sized to the same cap as maxParticles so GetParticles can hand back every live particle.
        m_temp_particles = new UnityEngine.ParticleSystem.Particle[initial_max_particles];

        // Each subscription holds a reference to this instance, so the manager stays reachable
        // through these event sources even if the caller keeps no reference.
        DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += notify_new_race_mode;
        DORNEMEXProviderManager.GetGlobal().GetGameMaster().CautionSkipped          += notify_caution_skipped;
        DORNEMEXPauseController.GetGlobal().Register(this);
        DORNEMEXReplayController.GetGlobal().ShuttleListener += notify_replay_shuttle;
        DORNEMEXReplayController.GetGlobal().StatusListener  += notify_replay_status;

        m_should_play = true;
    }

    private void clear()
    {
        m_ps.Clear();
    }

    void notify_new_race_mode(PhysType.RaceMode rm)
    {
        clear();
    }

    void notify_caution_skipped()
    {
        clear();
    }

    void notify_replay_status(bool is_playback)
    {
        clear();
    }

    private void shuttle_particles(UnityEngine.ParticleSystem ps, float dt)
    {
        var live_particles = ps.GetParticles(m_temp_particles);
        if(live_particles == 0) { return; }

        for(int p = 0; p < live_particles; ++p)
        {
            var particle = m_temp_particles[p];
            // particles shuttled back past their start lifetime are killed
            particle.remainingLifetime -= dt;
            if(particle.remainingLifetime >= particle.startLifetime )
            {
                particle.remainingLifetime = -1.0f;
            }
            m_temp_particles[p] = particle;
        }

        ps.SetParticles(m_temp_particles, live_particles);
    }

    void notify_replay_shuttle(float dt)
    {
        int shuttle_itr = m_shuttle_acc.Add(dt);
        if(shuttle_itr != 0)
        {
            // Lifetimes shift only by whole ticks; for example, 3 ticks give 0.05 s.
            var shuttle_time_scale = shuttle_itr * ShuttleAccumulator.DELTA_T;
            shuttle_particles(m_ps, shuttle_time_scale);
        }
    }

    public void SetIsPlaying(bool b)
    {
        m_should_play = b;
    }

    void IPauseListener.NotifyPauseStatus(bool b)
    {
        // m_should_play is read here, so SetIsPlaying takes effect at the next pause notification.
        if(m_should_play)
        {
            if(b)  { m_ps.Pause(); }
            if(!b) { m_ps.Play();  }
        }
        else
        {
            m_ps.Stop(); // pause can be overloaded to mean stop.
        }
    }
}
