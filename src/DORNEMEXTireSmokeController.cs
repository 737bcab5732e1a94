using UnityEngine;

using CalmeNo;

public class DORNEMEXTireSmokeController: MonoBehaviour
{
    /// <summary>
    /// Each system is built on the same per-wheel spew state, so using one kind of effect ramps up
    /// the others on that wheel.
    /// </summary>
    public ParticleSystem m_big_smoke;	    // for cars spinning and sliding dirt / grass
    public ParticleSystem m_big_grass_dirtcloud;	    // for cars spinning and strong sliding on grass
    public ParticleSystem m_big_grass_dirtcloud_residual;	    // feedback for the last
    public ParticleSystem m_big_dirt_dirtcloud;	    // for cars spinning and strong sliding on dirt
    public ParticleSystem m_big_dirt_dirtcloud_residual;	    // feedback for the last

    const int MAX_CARS             = 64;       // just to size our table appropriately
    /// <summary>
    /// Four wheels per car. Any car index of 64 or more, or a wheel outside 0..3, falls outside the
    /// table.
    /// </summary>
    const int MAX_WHEEL_IDX        = MAX_CARS * 4;

    const float MINIMUM_BIG_SPEW   = 0.0f;     // for normalized pool
    const float MAXIMUM_BIG_SPEW   = 1.0f;     // for normalized pool
    /// <summary>
    /// If a wheel goes this many seconds without emitting, its multiplier drops back to 0, so smoke
    /// starts small and faint again.
    /// </summary>
    const float RESET_BIG_SPEW_T   = 2.0f;     // amount of time after which the wheel starts small and gradually increasing

    const int MIN_UPDATES_TO_SKIP  = 5;
    const int MAX_UPDATES_TO_SKIP  = 12;

    const int MIN_UPDATES_TO_DRAW  = 20;
    const int MAX_UPDATES_TO_DRAW  = 35;

    struct WheelInfo
    {
        public float big_spew_t;                // tracks Time.time between spews    
        public float big_spew_multiplier;       // normalized multiplier for at t == 0 spews

        public float long_acc;                  // counts fixed updates
    }

    WheelInfo[] m_wi;

    const float TIRE_OFFSET_OF_PARTICLES = 0.5f;

    Color32 START_POOF_COLOR = new Color32(255, 255, 255, 50);
    Color32 END_POOF_COLOR   = new Color32(255, 255, 255, 255);

    static int get_wheel_idx(int car, int wheel)
    {
        //wheels are zero based
        return car * 4 + wheel;
    }

    static Vector3 make_random_scatter_vector()
    {
        return new Vector3(Random.Range(-0.6f, 0.6f), Random.Range(0.0f, 0.1f), Random.Range(-0.6f, 0.6f));
    }

    static Vector3 make_random_spread_vector()
    {
        return new Vector3(Random.Range(-1.8f, 1.8f), Random.Range(0.0f, 0.1f), Random.Range(-1.8f, 1.8f));
    }
    
	void Start()
	{
        m_wi = new WheelInfo[MAX_WHEEL_IDX];

        for(int i = 0; i < m_wi.Length; ++i)
        {
            m_wi[i].big_spew_t          = Time.time;
            m_wi[i].big_spew_multiplier = 0;
        }

        // These managers are kept alive only by the event and pause registrations made in their
        // constructors.
        new DORNEMEXParticleSystemManager(m_big_smoke                   , 1024);
        new DORNEMEXParticleSystemManager(m_big_grass_dirtcloud         , 1024);
        new DORNEMEXParticleSystemManager(m_big_grass_dirtcloud_residual, 1024);
        new DORNEMEXParticleSystemManager(m_big_dirt_dirtcloud          , 1024);
        new DORNEMEXParticleSystemManager(m_big_dirt_dirtcloud_residual , 1024);
	}

    void FixedUpdate()
    {
        // long_acc counts down once per fixed step and never goes below zero, since it is only
        // decremented while positive.
        for(int i = 0; i < m_wi.Length; ++i)
        {
            if(m_wi[i].long_acc > 0)
            {
                 m_wi[i].long_acc -= 1;
             }
        }
    }

    // If you want to customize a clip of smoke, spawn the Smoke prefab, instantiate a copy of the
    // particle system components, tweak, and then finally save as prefab and replace in this prefab.
    public void MakeTireSmoke(Vector3 p, Vector3 v, int car, int wheel)
    {
        v *= 0.6f; // scaling for squishy-ness
        v.y += 0.15f;

        int   wheel_idx = get_wheel_idx(car, wheel);
        // Each emit within 2 s of the last adds 0.02, so it takes 50 steady emits to reach full
        // opacity and size 2.
        if((Time.time - m_wi[wheel_idx].big_spew_t) < RESET_BIG_SPEW_T)
        {
            m_wi[wheel_idx].big_spew_multiplier += 0.02f; // via testing, caps at around when jank visuals exist
            if(m_wi[wheel_idx].big_spew_multiplier > MAXIMUM_BIG_SPEW)
            {
                m_wi[wheel_idx].big_spew_multiplier = MAXIMUM_BIG_SPEW;
            }
        }
        else
        {
            m_wi[wheel_idx].big_spew_multiplier = 0;
        }
        m_wi[wheel_idx].big_spew_t = Time.time;

        var emitParams      = new ParticleSystem.EmitParams();
        emitParams.position = p + make_random_scatter_vector();
        emitParams.velocity = v + make_random_spread_vector(); 
        // The multiplier moves the start alpha from 50 up to 255 and the size from 1 to 2.
        emitParams.startColor = Color32.Lerp(START_POOF_COLOR, END_POOF_COLOR, m_wi[wheel_idx].big_spew_multiplier);
        emitParams.startSize  = Mathf.Lerp(     1.0f,                  2.0f, m_wi[wheel_idx].big_spew_multiplier);
        m_big_smoke.Emit(emitParams, 1);
    }

    static Vector3 make_random_scatter_for_dirt_vector()
    {
        return new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(-0.8f, -0.4f), Random.Range(-0.25f, 0.25f));
    }

    static Vector3 make_random_spread_for_dirt_vector()
    {
        return new Vector3(Random.Range(-2.8f, 2.8f), Random.Range(0.00f, 0.50f), Random.Range(-2.8f, 2.8f));
    }

    public void MakeTireGrassDirtCloud(Vector3 p, Vector3 v, int car, int wheel, float rot_speed, Vector3 car_basis_z)
    {
        // Emits only past these wheel spin thresholds. The range is lopsided, 75 forward and -22
        // in reverse.
        if((rot_speed <= 75.0f) && (rot_speed >= -22.0f)) { return; }

        float particle_probability = 0.75f;

        // Wheels 0 and 1 are taken to be the front wheels.
        if(wheel < 2)
        {
            particle_probability = 0.2f; // front tires spin faster and slide, so we need fewer of them
        }

        if(Random.Range(0.0f, 1.0f) > particle_probability) { return; }

        int wheel_idx = get_wheel_idx(car, wheel);

        v *= 0.8f; // scaling for squishy-ness
        v.y += 0.5f;
        // Spin throws the dirt opposite to car z, in proportion to rot_speed.
        v += car_basis_z * rot_speed * -0.02f;

        // A second 40% roll, so a rear wheel emits about 30% of the time and a front wheel about
        // 8%.
        if(Random.Range(0.0f, 1.0f) > 0.4f) { return; }

        if((Time.time - m_wi[wheel_idx].big_spew_t) < RESET_BIG_SPEW_T)
        {
            m_wi[wheel_idx].big_spew_multiplier += 0.02f; // via testing, caps at around when jank visuals exist
            if(m_wi[wheel_idx].big_spew_multiplier > MAXIMUM_BIG_SPEW)
            {
                m_wi[wheel_idx].big_spew_multiplier = MAXIMUM_BIG_SPEW;
            }
        }
        else
        {
            m_wi[wheel_idx].big_spew_multiplier = 0;
        }
        m_wi[wheel_idx].big_spew_t = Time.time;
        
        var emitParams         = new ParticleSystem.EmitParams();
        // The spawn point is moved half a unit along car z, in the direction given by the sign of
        // the spin.
        emitParams.position    = p + make_random_scatter_for_dirt_vector() + (rot_speed > 0 ? car_basis_z * 0.5f : car_basis_z * -0.5f);
        emitParams.velocity    = v + make_random_spread_for_dirt_vector(); 
        emitParams.startColor  = Color32.Lerp(START_POOF_COLOR, END_POOF_COLOR, m_wi[wheel_idx].big_spew_multiplier);
        emitParams.startSize   = Mathf.Lerp(     1.0f,                  2.0f, m_wi[wheel_idx].big_spew_multiplier);
        m_big_grass_dirtcloud.Emit(emitParams, 1);
        // The main and residual clouds get the same params, so they start together.
        m_big_grass_dirtcloud_residual.Emit(emitParams, 1);
    }

    public void MakeTireDirtTrackCloud(Vector3 p, Vector3 v, int car, int wheel, float rot_speed, Vector3 car_basis_z)
    {
        // Dirt tracks spray at far lower spin, anything beyond ±5, compared with the ±75/-22
        // limits for grass.
        if((rot_speed <= 5.0f) && (rot_speed >= -5.0f)) { return; }

        float particle_probability = 0.75f;

        if(wheel < 2)
        {
            particle_probability = 0.2f; // front tires spin faster and slide, so we need fewer of them
        }

        if(Random.Range(0.0f, 1.0f) > particle_probability) { return; }

        int wheel_idx = get_wheel_idx(car, wheel);

        v *= 0.8f; // scaling for squishy-ness
        v.y += 0.5f;
        v += car_basis_z * rot_speed * -0.02f;

        if(Random.Range(0.0f, 1.0f) > 0.4f) { return; }

        if((Time.time - m_wi[wheel_idx].big_spew_t) < RESET_BIG_SPEW_T)
        {
            m_wi[wheel_idx].big_spew_multiplier += 0.02f; // via testing, caps at around when jank visuals exist
            if(m_wi[wheel_idx].big_spew_multiplier > MAXIMUM_BIG_SPEW)
            {
                m_wi[wheel_idx].big_spew_multiplier = MAXIMUM_BIG_SPEW;
            }
        }
        else
        {
            m_wi[wheel_idx].big_spew_multiplier = 0;
        }
        m_wi[wheel_idx].big_spew_t = Time.time;
        
        var emitParams         = new ParticleSystem.EmitParams();
        emitParams.position    = p + make_random_scatter_for_dirt_vector() + (rot_speed > 0 ? car_basis_z * 0.5f : car_basis_z * -0.5f);
        emitParams.velocity    = v + make_random_spread_for_dirt_vector(); 
        emitParams.startColor  = Color32.Lerp(START_POOF_COLOR, END_POOF_COLOR, m_wi[wheel_idx].big_spew_multiplier);
        emitParams.startSize   = Mathf.Lerp(     1.0f,                  2.0f, m_wi[wheel_idx].big_spew_multiplier);
        m_big_dirt_dirtcloud.Emit(emitParams, 1);
        m_big_dirt_dirtcloud_residual.Emit(emitParams, 1);
    }
}
