/*
 * Drives three looped engine audio sources for one car from rpm and throttle fed in through
 * UpdateState, recomputing volume and pitch on each fixed step raised by the race message relayer.
 * Awake hooks the relayer's late-start and fixed-update events. do_start then loads clips, builds
 * two volume curves and subscribes to physics packets for car m_car_idx, so Setup must run before
 * that late start. The packet callback refreshes car and camera positions and velocities, which
 * bend pitch only when the car is heard from outside. When sound is disabled at late start, every
 * other entry returns early.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.TrackSupport;

public class DORNEMEXEngineSoundController : MonoBehaviour, IPauseListener
{
  private bool m_is_focus;
  private bool m_is_in_car;
  private bool m_is_stalled;
  public AudioSource m_idle_as;
  public AudioSource m_eng10_as;
  public AudioSource m_eng12_as;
  private float m_rpm;
  private float m_throttle;
  private bool m_is_paused;
  private EngineSoundSample m_eng10_func;
  private EngineSoundSample m_eng12_func;

  private int m_car_idx = -1;
  /// <summary>
  /// Starts all zero; until the first car packet with a camera arrives, the Doppler ratio comes out
  /// NaN and doppler falls back to the plain pitch.
  /// </summary>
  private DopplerData m_doppler_data = new DopplerData();

  private bool m_is_enabled;
  private Rigidbody m_cam_rb;
  
  private class DopplerData
  {
    public Vector3 m_car_p, m_car_v;
    public Vector3 m_cam_p, m_cam_v;
  }

  private static void as_play_looped(AudioSource aud_s)
  {
    if (!aud_s.isPlaying)
    {
      aud_s.Play();
    }
  }

  private static void as_set_playing(AudioSource aud_s, bool play)
  {
    if (play)
    {
      as_play_looped(aud_s);
    }
    else
    {
      as_stop(aud_s);
    }
  }

  private static void as_stop(AudioSource aud_s)
  {
    if (aud_s.isPlaying)
    {
      aud_s.Stop();
    }
  }

  public void Setup( int car_idx )
  {
    m_car_idx = car_idx;
  }

  private void setup_idle_as( AudioSource aud_s )
  {
    aud_s.playOnAwake = false;
    aud_s.clip = DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetIdleClip();
    aud_s.loop = true;
    aud_s.spatialBlend = 1.0f;
    aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    aud_s.volume = (0.5f * 0.25f);
    aud_s.time = Random.Range(0.0f, 1.0f);
  }

  private void setup_eng_as( AudioSource aud_s, AudioClip ac )
  {
    aud_s.playOnAwake = false;
    aud_s.clip = ac;
    aud_s.loop = true;
    aud_s.spatialBlend = 1.0f;
    aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    aud_s.time = Random.Range(0.0f, 1.0f);
  }

  private void Awake()
  {
    DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += new System.Action(do_start);
    DORNEMEXRaceMessageRelayer.Instance.e_OnFixedUpdate += new System.Action(do_fixedUpdate);
  }

  // Use this for initialization
  private void do_start () 
  {
    m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();

    if (! m_is_enabled)
    {
      return;
    }

    setup_idle_as(m_idle_as);
    setup_eng_as(m_eng10_as, DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetEng10Clip());
    setup_eng_as(m_eng12_as, DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetEng12Clip());

    LeagueType l = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
    float fe = (l == LeagueType.LEAGUE_CARTER) ? 8100.0f : 7644.0f;

    m_eng10_func = new EngineSoundSample(8608.0f, 0.65f, 0.96f, 100f, 3000f, fe, 80000f);
    m_eng12_func = new EngineSoundSample(8608.0f, 0.07f, 0.5f, 6400f, 6750f, fe, 80000f);

    DORNEMEXPauseController.GetGlobal().Register(this);

    DORNEMEXPhysXProvider.GetGlobal().AddNewCarPacketNotification
    (
      m_car_idx
      , (PhysType.LCarPacket p) =>
      {
        Camera c = RaceCameras.RaceCameraPackage.Instance.GetCamera(0);
        
        if (c == null)
        {
          return;
        }

        // If camera 0 or its Rigidbody is missing, the packet is skipped and the previous Doppler
        // values stay.
        m_cam_rb = c.GetComponent<Rigidbody>();

        if (m_cam_rb == null)
        {
          return;
        }

        m_doppler_data.m_car_v = p.velocity.Convert();
        m_doppler_data.m_car_p = p.rigidbody_f.pos.Convert();
        m_doppler_data.m_cam_p = m_cam_rb.transform.position;
        m_doppler_data.m_cam_v = m_cam_rb.velocity;
      }
    );
  }

  void IPauseListener.NotifyPauseStatus(bool paused)
  {
    if (! m_is_enabled)
    {
      return;
    }
    
    m_is_paused = paused;

    if (paused)
    {
      m_idle_as.Pause();
      m_eng10_as.Pause();
      m_eng12_as.Pause();
    }
    else
    {
      m_idle_as.UnPause();
      m_eng10_as.UnPause();
      m_eng12_as.UnPause();
    }
  }

  public void UpdateState(bool is_focus, bool is_in_car, bool is_stalled, float rpm, float throttle)
  {
    if (! m_is_enabled)
    {
      return;
    }
    
    // Without focus, the car is always treated as heard from outside.
    if (! is_focus)
    {
      is_in_car = false;
    }

    // Acts only on a change. Inside, both sources go 2D; outside, the low source returns to 3D and
    // the high one stops, since do_fixedUpdate plays it only from inside.
    if (is_in_car != m_is_in_car)
    {
      if (is_in_car)
      {
        m_eng10_as.spatialBlend = 0.0f;
        m_eng12_as.spatialBlend = 0.0f;
      }
      else
      {
        m_eng10_as.spatialBlend = 1.0f;
        as_stop(m_eng12_as);
      }
    }

    // Sources stop only on the transition into a stall; do_fixedUpdate then leaves them alone
    // while stalled.
    if (is_stalled != m_is_stalled && is_stalled)
    {
      as_stop(m_eng10_as);
      as_stop(m_eng12_as);
    }

    m_is_focus = is_focus;
    m_is_in_car = is_in_car;
    m_is_stalled = is_stalled;
    m_rpm = rpm;
    m_throttle = throttle;

    // With more than one viewport, both sources are forced to 2D on every call, after the in-car
    // change above.
    if( DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() > 1 )
    {
      m_eng10_as.spatialBlend = 0.0f;
      m_eng12_as.spatialBlend = 0.0f;
    }
  }

  private void do_fixedUpdate () 
  {
    if (! m_is_enabled)
    {
      return;
    }
    
    if (m_is_paused) 
    {
      return;
    }

    float volume_boost = 1.0f;

    float rpm = m_rpm;
    float throttle = m_throttle;

    // The idle loop plays only between 500 and 1600 rpm with throttle below 0.1, whatever the
    // stall state.
    if (rpm > 500.0f && rpm < 1600.0f && throttle < 0.1f)
    {
      as_play_looped(m_idle_as);
    }
    else
    {
      as_stop(m_idle_as);
    }

    bool hi_sound = throttle > 0.2f;
    float fscale;

    if (hi_sound)
    {
      fscale = (throttle - 0.2f) * 1.25f;
    }
    else
    {
      // fscale is 0 at throttle 0.2 and grows both ways: full throttle gives 0.8*1.25 = 1.0, and
      // zero throttle gives 0.3.
      fscale = (0.2f - throttle) * 1.5f;
    }

    // Example: full throttle, focused and in car gives 0.25 * 2.32 * 2.2 ≈ 1.28, which
    // EngineSoundSample later multiplies by its curve and by 0.6.
    float volume = 3.0f/32.0f + 5.0f/32.0f * fscale * volume_boost;

    if (m_is_focus)
    {
      if (m_is_in_car)
      {
        volume *= 2.32f;
      }
      else
      {
        volume *= (1.0f / 0.75f * 2.0f);
      }
    }

    volume *= 2.2f;
    
    if (! m_is_stalled)
    {
      if (m_is_in_car)
      {
        // In car, pitch ignores Doppler, and the high source joins only above 0.2 throttle.
        as_set_playing(m_eng10_as, m_eng10_func.Update(rpm, m_eng10_as, volume, null));

        if (hi_sound)
        {
          as_set_playing(m_eng12_as, m_eng12_func.Update(rpm, m_eng12_as, volume, null));
        }
        else
        {
          as_stop(m_eng12_as);
        }
      }
      else
      {
        as_set_playing(m_eng10_as, m_eng10_func.Update(rpm, m_eng10_as, volume, m_doppler_data));
      }
    }

    if (DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() > 1)
    {
      SplitScreenAudioHack.AdjustAudioSourceForSplitScreen(m_eng10_as, 50.0f, 1.0f);
      SplitScreenAudioHack.AdjustAudioSourceForSplitScreen(m_eng12_as, 50.0f, 1.0f);
    }
  }

  /// <summary>
  /// Holds the volume curve and the rpm-to-pitch mapping for one looped sample recorded at
  /// sample_rpm.
  /// </summary>
  private class EngineSoundSample
  {
    private float sample_rpm;
    private float vol1, vol2;
    private float[] rpm;

    public EngineSoundSample(float _sample_rpm, float _vol1, float _vol2, float r1, float r2, float r3, float r4)
    {
      sample_rpm = _sample_rpm;
      vol1 = _vol1;
      vol2 = _vol2;
      rpm = new float[4];
      rpm[0] = r1;
      rpm[1] = r2;
      rpm[2] = r3;
      rpm[3] = r4;
    }

    private float GetVolume(float engine_rpm)
    {
      // Outside [rpm[0], rpm[3]) the sample is silent. Trace for the low source (100, 3000, fe,
      // 80000, volume 0.65 to 0.96): below 3000 it fades in linearly from 0 at 100 to 0.65;
      // between 3000 and fe it blends toward 0.96; above fe it fades from 0.96 to 0 at 80000.
      if (engine_rpm >= rpm[0] && engine_rpm < rpm[3])
      {
        // volume between vol1 and vol2, depending on engine_rpm
        // from rpm[1] to rpm[2]
        
        float f2 = (engine_rpm - rpm[1]) / (rpm[2] - rpm[1]);
        float f3 = 1.0f;

        if (f2 > 1.0f)
        {
          f3 *= (engine_rpm - rpm[3]) / (rpm[2] - rpm[3]);
          f2 = 1.0f;
        }
        else if (f2 < 0.0f)
        {
          f3 *= (engine_rpm - rpm[0]) / (rpm[1] - rpm[0]);
          f2 = 0.0f;
        }

        f3 *= (vol1 + f2 * (vol2 - vol1));
        return f3;
      }
      return 0.0f;
    }

    public bool Update(float engine_rpm, AudioSource aud_s, float v, DopplerData ddata = null)
    {
      float f = GetVolume(engine_rpm) * v;
      if (f > 0.0f)
      {
        // Pitch is rpm over sample_rpm; for example, 4304 rpm on the 8608 sample plays at 0.5.
        float f2 = engine_rpm / sample_rpm;
        aud_s.volume = f * (3.0f / 5.0f);
        aud_s.pitch = doppler(f2, ddata);
        return true;
      }
      return false;
    }

    private float doppler(float freq, DopplerData ddata)
    {
      if (ddata == null)
      {
        return freq;
      }

      // Camera and car velocities are projected onto the camera-to-car direction and combined as
      // (342 + camera part) / (342 + car part) to scale the pitch.
      Vector3 p_dist = (ddata.m_car_p - ddata.m_cam_p);
      float fcam_dotp = Vector3.Dot(ddata.m_cam_v, p_dist) / p_dist.magnitude;
      float fcar_dotp = Vector3.Dot(ddata.m_car_v, p_dist) / p_dist.magnitude;
      float fact1 = (342 + fcam_dotp) / (342 + fcar_dotp);
      // A zero distance, as with the all-zero start data, or a zero denominator gives NaN or
      // infinity, so the unscaled pitch is used instead.
      float faret = (is_valid_float(fact1) ? (fact1 * freq) : freq);
      return faret;
    }

    private bool is_valid_float(float f)
    {
      return (! float.IsNaN(f)) && (! float.IsInfinity(f));
    }

  }
}
