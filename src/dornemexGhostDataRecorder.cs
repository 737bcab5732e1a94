/*
 * Records the player car's rigidbody position and velocity at 10 Hz during each lap, and offers
 * the last completed lap as a pending ghost that a debug GUI button hands to DORNEMEXGhostData.
 * NotifyNewPlayerLap drives a two-state cycle: it closes any running lap into the pending slot and
 * at once starts a new one. FixedUpdate takes the samples and drops the lap if the car is too slow
 * at a sample time. SetPlayerCar must be called before recording starts, since FixedUpdate reads
 * the rigidbody directly.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX;


public class DORNEMEXGhostDataRecorder : MonoBehaviour
{
  DORNEMEXGhostData m_ghostdata;

  enum State
  {
    WAITING_FOR_LAP_START,
    RECORDING
  };

  State                         m_state;
  List<DORNEMEXGhostData.GhostPoint> m_pending_recording;
  float                         m_pending_laptime;
  float                         m_per_point_accum;
  float                         m_active_laptime;
  List<DORNEMEXGhostData.GhostPoint> m_active_recording;

  private Rigidbody m_player_rbody;
  private int       m_player_idx;

  private static float get_record_interval()
  {
    return (1.0f / 10.0f); //10 hz
  }
  private static float get_max_supported_laptime()
  {
    return 120f;  //2 mins
  }
  private static int get_max_frames()
  {
    // 120 s / 0.1 s gives 1200, used only as the initial list capacity.
    return (int)(get_max_supported_laptime() / get_record_interval());
  }

  public void SetPlayerCar(Rigidbody b, int player_idx)
  {
    m_player_rbody = b;
    m_player_idx = player_idx;
  }

  public void NotifyNewPlayerLap()
  {
    // Both branches run in one call: a finished lap becomes pending and a fresh recording starts
    // immediately; the first call only starts recording.
    if (m_state == State.RECORDING)
    {
      m_pending_laptime = m_active_laptime;
      m_pending_recording = m_active_recording;
      m_state = State.WAITING_FOR_LAP_START;
    }

    if (m_state == State.WAITING_FOR_LAP_START)
    {
      m_active_recording = new List<DORNEMEXGhostData.GhostPoint>(get_max_frames());
      m_active_laptime = 0.0f;
      m_per_point_accum = 0.0f;
      m_state = State.RECORDING;
    }
  }

  void OnGUI()
  {
    GUILayout.BeginVertical("Ghostcar Recording", GUIStyle.none);

    if (m_ghostdata == null)
    {
      GUILayout.Label("No target DORNEMEXGhostData object.");
    }
    else if (m_player_rbody == null)
    {
      GUILayout.Label("No target car.");
    }
    else
    {
      //display status
      if (m_state == State.WAITING_FOR_LAP_START)
      {
        GUILayout.Label("Waiting for lap to start");
      }
      else if (m_state == State.RECORDING)
      {
        GUILayout.Label("Recording current lap");
      }

      //display pending ghostcar
      if (m_pending_recording != null)
      {
        GUILayout.Label("Pending Ghostcar " + m_pending_laptime);
        if (GUILayout.Button("Use it!"))
        {
          // The pending lap is tagged with the league selected at the moment of the click.
          m_ghostdata.NotifyRecordedData(m_pending_recording.ToArray(), m_pending_laptime, DORNEMEXOptionsHub.GetGlobal().GetLeague());
          m_pending_recording = null;
        }
      }

      int car_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(m_player_idx);

      PhysType.LCarComponentStatus status;
      PhysDLL.LMPhysicsGetCarComponentStatus(out status, car_idx);

      GUILayout.Label(string.Format("Oil Temp {0}", ((int)status.oil_temp).ToString()));
    }

    GUILayout.EndVertical();
  }

  void Awake()
  {
    m_ghostdata = DORNEMEXGhostDataProvider.FindGhostDataForCurrentLeague();
    m_player_rbody = null;
    m_active_recording = null;
    m_pending_recording = null;
    m_state = State.WAITING_FOR_LAP_START;
  }

  // Use this for initialization
  void Start()
  {

  }

  void FixedUpdate()
  {
    if (m_state == State.RECORDING)
    {
      m_active_laptime += Time.deltaTime;
      m_per_point_accum += Time.deltaTime;

      // At most one point is taken per fixed step; subtracting one interval keeps the leftover
      // time, so the average rate stays at 10 Hz.
      if (m_per_point_accum > get_record_interval())
      {
        float speed_limit_min_mph = 20.0f;
        // 20 / 2.25 ≈ 8.9 m/s; speed is checked only at sample times.
        float speed_limit_min_mps = speed_limit_min_mph / 2.25f;
        float player_speed_mps = m_player_rbody.velocity.magnitude;
        if (player_speed_mps > speed_limit_min_mps)
        {
          m_per_point_accum -= get_record_interval();
          //record a point
          DORNEMEXGhostData.GhostPoint gp =
            new DORNEMEXGhostData.GhostPoint(m_player_rbody.position, m_player_rbody.velocity);

          m_active_recording.Add(gp);
        }
        else
        {
          //it's all suddenly over
          //throw it away & wait for next start to happen
          m_active_recording = null;
          m_state = State.WAITING_FOR_LAP_START;
        }

      }
    }
  }
}
