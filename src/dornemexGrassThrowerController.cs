/*
 * Emits grass and dirt particles thrown opposite to a given forward direction, through a static
 * instance set in Awake and cleared in OnDestroy, and pauses and resumes both particle systems
 * with the game.
 */
using UnityEngine;
using DORNEMEX;

public class DORNEMEXGrassThrowerController : MonoBehaviour, IPauseListener
{
  private static DORNEMEXGrassThrowerController m_global;

  const float VELOCITY_SCALE = 0.75f;

  public ParticleSystem m_dirt_ps;
  public ParticleSystem m_grass_ps;

  Vector3 m_dirt_up_v  = new Vector3(0f, 4.5f, 0f);
  Vector3 m_grass_up_v = new Vector3(0f, 5.5f, 0f);

  private void Awake()
  {
    m_global = this;
  }

  private void Start()
  {
    new DORNEMEXParticleSystemManager(m_dirt_ps, 1024);
    new DORNEMEXParticleSystemManager(m_grass_ps, 1024);
    DORNEMEXPauseController.GetGlobal().Register(this);
  }

  private void OnDestroy()
  {
    m_global = null;
  }
  
  public static DORNEMEXGrassThrowerController GetGlobal()
  {
    return m_global;
  }

  void IPauseListener.NotifyPauseStatus(bool b)
  {
    if (b)
    {
      m_dirt_ps.Pause();
      m_grass_ps.Pause();
    }
    else
    {
      m_dirt_ps.Play();
      m_grass_ps.Play();
    }
  }

  /// <summary>
  /// Emit grass.
  /// </summary>
  public void ThrowGrass(Vector3 location, Vector3 forward, float rot_speed, Vector3 velocity)
  {
    // Grass throws need a strong rot_speed, above 75 or below -22. Forward is reversed and scaled
    // by rot_speed/100, so 100 gives a throw of one forward length backwards.
    if (rot_speed > 75.0f || rot_speed < -22.0f)
    {
      forward *= -1f;
      forward *= (rot_speed / 100.0f);

      // Integer Random.Range excludes the upper bound, so n is -2 to 3 and half the draws emit
      // nothing.
      int n = Random.Range(-2, 4);
      for (int i = 0; i < n; ++i)
      {
        // Each particle gets the reversed forward, plus a fixed upward kick, up to ±2.5 per axis
        // of jitter and 90% of the given velocity, all scaled by 0.75.
        Vector3 v = forward + m_dirt_up_v + get_random_vector(2.5f) + velocity * 0.90f;
        emit_single_dirt_particle(location, v * VELOCITY_SCALE);
      }

      n = Random.Range(-2, 4);
      for (int i = 0; i < n; ++i)
      {
        // Grass uses a higher upward kick (5.5 against 4.5) and carries 85% of the velocity.
        Vector3 v = forward + m_grass_up_v + get_random_vector(2.5f) + velocity * 0.85f;
        emit_single_grass_particle(location, v * VELOCITY_SCALE);
      }
    }
  }

  /// <summary>
  /// Threw the dirt.
  /// </summary>
  public void ThrowDirt(Vector3 location, Vector3 forward, float rot_speed, Vector3 velocity)
  {
    // Dirt reacts to much smaller rot_speed, anything beyond ±5, and emits only dirt particles.
    if (rot_speed > 5.0f || rot_speed < -5.0f )
    {
      forward *= -1; 
      forward *= (rot_speed / 100.0f);
      
      int n = Random.Range(-2, 4) ;
      for (int i = 0; i < n; ++i)
      {
        Vector3 v = forward + m_dirt_up_v + get_random_vector(2.5f) + velocity * 0.90f;
        emit_single_dirt_particle(location, v * VELOCITY_SCALE);
      }
    }
  }

  private void emit_single_dirt_particle(Vector3 p, Vector3 v)
  {
    ParticleSystem.EmitParams emit_params = new ParticleSystem.EmitParams();
    emit_params.position = p;
    emit_params.velocity = v;
    emit_params.startColor = Color.white;
    m_dirt_ps.Emit(emit_params, 1);
  }

  private void emit_single_grass_particle(Vector3 p, Vector3 v)
  {
    ParticleSystem.EmitParams emit_params = new ParticleSystem.EmitParams();
    emit_params.position = p;
    emit_params.velocity = v;
    emit_params.startColor = Color.white;
    m_grass_ps.Emit( emit_params, 1);
  }

  private static Vector3 get_random_vector( float r )
  {
    return new Vector3(Random.Range(-r, r), Random.Range(-r, r), Random.Range(-r, r));
  }
}
