/*
 * Plays a car's engine-start loop, gear-shift clicks and collision sounds. Start reads whether
 * sound is enabled, configures the two assigned sources and builds a pool of four positional
 * crash-sound objects whose curves are copied from the shift source. UpdateState keeps the start
 * loop in step with is_starting and plays a shift sound on each gear change after the first call.
 * Collisions cycle through the crash pool. With sound disabled at Start, every later entry returns
 * early.
 */
using UnityEngine;
using System.Collections.Generic;

public class DORNEMEXMiscSoundController : MonoBehaviour
{
  public AudioSource m_engine_start_as;
  public AudioSource m_shift_as;

  int m_last_gear;
  /// <summary>
  /// Sentinel meaning no gear seen yet, so the first UpdateState records the gear silently.
  /// </summary>
  const int INVALID_GEAR = -100;

  Rigidbody m_rb;
  List<GameObject> m_point_sounds;
  int m_next_sound;

  private bool m_is_enabled;

  private void create_shift_as( AudioSource aud_s )
  {
    DORNEMEXAudioMixerManager.AttachToMixerGroup(aud_s, DORNEMEXAudioMixerManager.MixerGroup.CAR_MISC);
    aud_s.playOnAwake = false;
    aud_s.clip = DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetShiftClip();
    aud_s.loop = false;
    aud_s.spatialBlend = 1.0f;
    aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    aud_s.volume = 0.7f;
  }

  private void create_engine_start_as(AudioSource aud_s)
  {
    DORNEMEXAudioMixerManager.AttachToMixerGroup(aud_s, DORNEMEXAudioMixerManager.MixerGroup.CAR_ENGINE);
    aud_s.playOnAwake = false;
    aud_s.clip = DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetEngineStartClip();
    aud_s.loop = true;
    aud_s.spatialBlend = 1.0f;
    aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    aud_s.volume = 0.7f;
  }

  GameObject make_pointsound_gameobject( AudioClip ac )
  {
    GameObject point_sound = new GameObject("crash-sound");
    string parent_name = "CrashSounds";

    // All crash-sound objects share one CrashSounds parent, created once and placed under
    // TrackSupport when that object exists.
    GameObject parent = GameObject.Find(parent_name);
    if (parent == null)
    {
      parent = new GameObject(parent_name);

      GameObject root = GameObject.Find("TrackSupport");

      if (root != null)
      {
        parent.transform.SetParent(root.transform);
      }
    }

    point_sound.transform.parent = parent.transform;

    //normally it inherits from its parent, but we *don't* want that.
    Rigidbody rb = point_sound.AddComponent<Rigidbody>();
    // Gravity is off so the object does not fall away from the contact point it is moved to.
    rb.useGravity = false;

    AudioSource aud_s = point_sound.AddComponent<AudioSource>();
    DORNEMEXAudioMixerManager.AttachToMixerGroup(aud_s, DORNEMEXAudioMixerManager.MixerGroup.CAR_MISC);
    aud_s.playOnAwake = false;
    aud_s.clip = ac;
    aud_s.loop = false;
    // Copying curves from m_shift_as requires that source to be assigned before Start.
    aud_s.SetCustomCurve(AudioSourceCurveType.CustomRolloff, m_shift_as.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
    aud_s.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, m_shift_as.GetCustomCurve(AudioSourceCurveType.ReverbZoneMix));
    aud_s.SetCustomCurve(AudioSourceCurveType.SpatialBlend, m_shift_as.GetCustomCurve(AudioSourceCurveType.SpatialBlend));
    aud_s.SetCustomCurve(AudioSourceCurveType.Spread, m_shift_as.GetCustomCurve(AudioSourceCurveType.Spread) );
    aud_s.spatialBlend = 1.0f;  //3d
    aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    // Stays silent until a collision sets the volume.
    aud_s.volume = 0.0f;

    return point_sound;
  }
  
  // Use this for initialization
  void Start()
  {
    m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();

    if (!m_is_enabled)
    {
      return;
    }

    m_last_gear = INVALID_GEAR;
    create_engine_start_as(m_engine_start_as);
    create_shift_as(m_shift_as);

    m_rb = GetComponent<Rigidbody>();

    m_point_sounds = new List<GameObject>(4);

    m_point_sounds.Add(make_pointsound_gameobject( DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetCrash1Clip() ));
    m_point_sounds.Add(make_pointsound_gameobject( DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetCrash2Clip() ));
    m_point_sounds.Add(make_pointsound_gameobject( DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetCrash3Clip() ));
    m_point_sounds.Add(make_pointsound_gameobject( DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetCrash4Clip() ));

    m_next_sound = 0;
  }

  public void UpdateState(bool is_focus, bool is_starting, int cur_gear)
  {
    if (! m_is_enabled)
    {
      return;
    }
    
    // Comparing with isPlaying starts or stops the loop only when the requested state differs.
    if (is_starting != m_engine_start_as.isPlaying)
    {
      if (is_starting)
      {
        m_engine_start_as.Play();
      }
      else
      {
        m_engine_start_as.Stop();
      }
    }
    
    if (cur_gear != m_last_gear)
    {
      if (m_last_gear != INVALID_GEAR)
      {
        //not our first call: we can stop-n-play
        float volume = cur_gear == 0 ? (0.07f * 1.0f) : (0.07f * 3.0f);

        // Gear 0 uses 0.07 and other gears 0.21; for example, a shift into gear 3 while unfocused
        // gives 0.21 * 0.2 = 0.042.
        if (is_focus)
        {
          volume *= 0.6f;
        }
        else
        {
          volume *= (1.0f / 5.0f);
        }

        m_shift_as.volume = volume;
        m_shift_as.time = Random.Range(0.0f, (1.0f / 4.0f * 0.1f)); //ff a certain amount to alleviate pitch timing effect.
        m_shift_as.Play();
      }

      m_last_gear = cur_gear;
    }
  }

  void OnCollisionEnter( Collision c )
  {
    if (! m_is_enabled)
    {
      return;
    }

    //make sound others can hear
    ContactPoint cp = c.contacts[0];
    // Only the first contact and the relative speed along its normal count; the energy term is
    // linear in speed, not squared.
    float velocity = DORNEMEXMath.Abs(Vector3.Dot(c.relativeVelocity, cp.normal));
    float mass = (m_rb != null) ? m_rb.mass : 1000;
    float joule = velocity * mass * 0.5f;
    // Example: 1000 kg at 4 m/s gives 2000, so volume is 2000/40000*3 = 0.15. A sound needs more
    // than 1333 to play and caps at 0.3 from 4000.
    float volume = DORNEMEXMath.Min((0.3f), (joule / 40000.0f * 3.0f) );

    if (volume > 0.1f)
    {
      GameObject cur_go = m_point_sounds[m_next_sound];
      AudioSource cur_as = cur_go.GetComponent<AudioSource>();
      cur_as.volume = volume;
      cur_as.Play();

      cur_go.transform.position = cp.point;

      if( DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() > 1 )
      {
        SplitScreenAudioHack.AdjustAudioSourceForSplitScreen( cur_as, 20.0f, 0.5f );
      }

      // Round-robin over the four sources, so a new crash restarts the source used four crashes
      // earlier.
      m_next_sound = (m_next_sound + 1) % m_point_sounds.Count;
    }
  }
}
