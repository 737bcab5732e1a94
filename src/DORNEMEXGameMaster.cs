/*
 * Runs one race session for the local players on top of a native physics library reached through
 * PhysDLL. Startup configures and starts physics, builds one Viewport per player car, and forces
 * every camera to the pit box. An outside caller then calls NotifyUpdate each frame: it pulls a
 * fresh physics packet and race-control message, raises flag and stage events, copies the native
 * camera poses onto Unity cameras, and releases the intro camera near the green flag. Contest end
 * goes through NotifyContestOver, which either abandons or consolidates results and, for races,
 * reports them to standings, leaderboards and analytics. Destroy stops physics and clears the
 * static instance set by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class DORNEMEXGameMaster
{
  /// <summary>
  /// Chooses how UnforceCamera leaves a viewport: either restore the player's preferred racing
  /// camera, or keep whatever camera type is currently set.
  /// </summary>
  public enum UnforceType
  {
    ReturnToPlayerCamera,
    RetainCurrentCamera,
  };


	public event System.Action AbandonModeEvent;
	public event System.Action CautionSkipped;
	public event System.Action<int, PhysType.CameraTypeEnum> CameraChangedEvent;
  public event System.Action<PhysType.RaceFlag> FlagStateChangedEvent;
	public event System.Action<PhysType.RaceMode> ContestResultsAreReadyEvent;
	public event System.Action<PhysType.RaceMode> RestartNewRaceModeEvent;
	public event System.Action AboutToRestartNewRaceModeEvent;


  /// <summary>
  /// Per-player view state, indexed the same way as m_player_cars and the native packet's viewport
  /// array. forced_camera_type holds CAMERA_MAX while the viewport is not forced; any other value
  /// marks a camera imposed by ForceCamera.
  /// </summary>
  class Viewport
  {
    public int focus_car;
    public Camera camera;
    public PhysType.CameraTypeEnum camera_type;
    /// <summary>
    /// Last driving camera the player picked outside replay; UnforceCamera and
    /// maybe_unforce_cameras restore it.
    /// </summary>
    public PhysType.CameraTypeEnum user_preferred_racing_camera_type;
    public PhysType.CameraTypeEnum forced_camera_type;
  }

  Viewport[] m_viewports;
  int[] m_player_cars;
  bool m_enabled;
  List<PhysType.CameraTypeEnum> m_legal_cameras;
  List<PhysType.CameraTypeEnum> m_legal_replay_cameras;
  int m_ai_custom_strength;
  DORNEMEXBlimpCamera m_blimp_cam;
  CRecordProvider m_record;
  PhysType.LPhysicsPacket m_physics_packet;
  PhysType.LDeityMessage m_deity_msg;
  PhysType.StageStatus m_stage_status;
  bool m_force_ai;
  PhysType.RaceFlag m_current_flag;


  const float TICKS_PER_SECOND = 60f;
  Overlay.ISeasonStandingState m_season_standing_state;
  ICareerStatus m_career_status_state;
  DORNEMEXShadowQualityManager m_camquality;
  /// <summary>
  /// Counts the unpaused NotifyUpdate calls still needed before pausing is allowed; reset to 1 at
  /// startup and on each new race mode, and IsSafeToPause is true only at 0.
  /// </summary>
  int m_countdown_to_safe_pause;
  /// <summary>
  /// Zero means no single-step is pending; a nonzero value is compared against the packet tick in
  /// NotifyUpdate.
  /// </summary>
  int m_single_step_tick;
  UnengagedPlayerDetector m_unengaged_player_detector;

  /// <summary>
  /// Most recently constructed instance, served by TryGlobal and GetGlobal and cleared by Destroy.
  /// </summary>
  static DORNEMEXGameMaster g_global;


  public DORNEMEXGameMaster()
  {
    g_global = this; 
  }



  /// <summary>
  /// Returns the CarList indices of player cars in list order, so a car's position in the result
  /// becomes its player index and viewport index. At least one player car is asserted.
  /// </summary>
  static int[] find_player_cars(CarList cl)
  {
    var teams = new List<int>();
    for( int i = 0; i < cl.Count(); ++i ) if( cl[i].IsPlayerCar() ) teams.Add(i);
    DORNEMEXDebug.Assert(teams.Count > 0);
    return teams.ToArray();
  }

  /// <summary>
  /// Asks the native side for a packet covering num_viewports views and trims any extra viewport
  /// entries, so update_cameras can index m_viewports with the packet's viewport indices without
  /// going past its end.
  /// </summary>
  static PhysType.LPhysicsPacket get_physics_packet(int num_viewports)
  {
    var p = new PhysType.LPhysicsPacket();
    PhysDLL.LMPhysicsGetPacket(p, num_viewports);
    if( num_viewports < p.viewport.Length ) System.Array.Resize(ref p.viewport, num_viewports);
    return p;
  }

  void update_deity_message()
  {
    PhysDLL.DeityGetMessage( m_deity_msg );
  }

  /// <summary>
  /// Copies each native camera's field of view, position, orientation and velocity onto the
  /// matching Unity camera. Viewports whose camera was taken away by ForgetCamera are skipped. The
  /// native fov is in radians and Unity expects degrees; the velocity assignment needs a Rigidbody
  /// on the camera object.
  /// </summary>
  void update_cameras(PhysType.LPhysicsPacket p)
  {
    for( int view_idx = 0; view_idx < p.viewport.Length; view_idx += 1 )
    {
      var vp = p.viewport[view_idx];
      var view = m_viewports[view_idx];

      if( view.camera == null ) continue;
      if( vp.focus_car != view.focus_car ) view.focus_car = vp.focus_car;
      // The blimp camera is driven by DORNEMEXBlimpCamera rather than by the packet, and the
      // method returns right after updating it.
      if( view.camera_type == PhysType.CameraTypeEnum.CAMERA_BLIMP )
      {

        m_blimp_cam.Update(view.camera);
        return;
      }

      var c = vp.camera;

      view.camera.fieldOfView = DORNEMEXMath.RadToDegree( c.fov );
      view.camera.transform.position = c.pos.Convert();

      Quaternion q = Quaternion.identity;
      q.SetLookRotation( c.forward.Convert(), c.up.Convert() );

      view.camera.transform.rotation = q;

      view.camera.GetComponent<Rigidbody>().velocity = c.v.Convert();
    }
  }

  /// <summary>
  /// Pushes the viewport's current camera_type to the native camera system and then raises
  /// CameraChangedEvent, so listeners learn of every forced, unforced or cycled change.
  /// </summary>
  void update_camera_type(int viewport)
  {
    var vp = m_viewports[viewport];
    PhysType.CameraTypeEnum t = vp.camera_type;
    PhysDLL.CameraSetType((int)t, viewport, 0);
    if( CameraChangedEvent != null ) CameraChangedEvent((int)viewport, t);
  }

  /// <summary>
  /// Refreshes the stage status and, only on the transition into StageYellow, reports the finishing
  /// order to the stage result handler. The state must be read before the native call overwrites
  /// it, or the change could not be detected.
  /// </summary>
  void update_stage_status()
  {
    var old_state = m_stage_status.state;
    PhysDLL.StageGetStatus( m_stage_status );
    var new_state = m_stage_status.state;
    if( old_state != new_state && m_stage_status.state == PhysType.StageState.StageYellow )
    {
      var sr_handler = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler();
      if( sr_handler != null )
      {
        var carlist = CarList.GetGlobal();
        PhysType.LPlaceList phyx_pl;
        PhysDLL.LMPhysicsGetPlaceList(out phyx_pl);

        // Entries are filled in place order: entry 0 is the car in first place, with its
        // participant id looked up from the car list.
        var sp_pl = new StageCarID[phyx_pl.cnt];
        for( int i = 0; i < phyx_pl.cnt; ++i )
        {
          int c = phyx_pl.car_by_place[i];
          sp_pl[i].car = c;
          sp_pl[i].participant_id = carlist[c].passport.participant_id;
        }
        sr_handler.NotifyStageComplete(sp_pl);
      }
    }
  }

  /// <summary>
  /// Raises FlagStateChangedEvent when the race flag changes, except for the first change away from
  /// RF_INVALID, which Startup sets so the initial flag is taken in silently. Reads m_deity_msg, so
  /// it has to run after update_deity_message.
  /// </summary>
  void update_flag_status()
  {
    var new_flag = m_deity_msg.race_flag;
    if( m_current_flag != new_flag )
    {
      bool state_valid = ( m_current_flag == PhysType.RaceFlag.RF_INVALID ) == false;
      m_current_flag = new_flag;
      if( state_valid && FlagStateChangedEvent != null ) FlagStateChangedEvent(m_current_flag);
    }
  }

  /// <summary>
  /// Relies on the enum order: every camera type whose integer value is 9 or lower counts as a
  /// driving camera.
  /// </summary>
  bool is_driving_camera(PhysType.CameraTypeEnum e)
  {
    return (int)e <= 9;
  }



  List<PhysType.CameraTypeEnum> get_legal_cameras( bool is_replay )
  {
    return is_replay ? m_legal_replay_cameras : m_legal_cameras;
  }

  /// <summary>
  /// Replaces a camera type that the non-replay legal list lacks with that list's first entry,
  /// which init_camera_lists always makes CAMERA_NEAR_CHASE.
  /// </summary>
  PhysType.CameraTypeEnum enforce_legal_camera(PhysType.CameraTypeEnum e)
  {
    var lc = get_legal_cameras(false);
    if( lc.FindIndex(t => t == e) == -1 ) e = lc[0];
    return e;
  }


  /// <summary>
  /// Moves the viewport's camera to the next (dir 1) or previous (dir -1) entry of the legal list
  /// for the current mode, wrapping at both ends. With three legal cameras and the current one at
  /// index 0, dir -1 gives index 2. A camera not in the list restarts at index 0.
  /// </summary>
  void next_camera( int viewport, int dir )
  {
    bool is_replay = DORNEMEXReplayController.GetGlobal().IsPlaybackMode();
    var legal = get_legal_cameras(is_replay);

    var cur = legal.FindIndex(t => t == m_viewports[viewport].camera_type);
    if( cur != -1 )
    {
      cur += dir;
      if( cur < 0 ) cur = legal.Count - 1;
      if( cur >= legal.Count ) cur = 0;
    }
    else
    {
      cur = 0;
    }

    PhysType.CameraTypeEnum c = legal[cur];
    m_viewports[viewport].camera_type = c;
    // Only driving cameras chosen outside replay are remembered as the player's preference and
    // saved to player state, so replay or spectator views are never restored as the racing camera.
    if( !is_replay && is_driving_camera(c) )
    {
      m_viewports[viewport].user_preferred_racing_camera_type = c;
      DORNEMEX.GameState.GSProxy.playerState.SetCameraForPlayer( viewport, c );
    }
    if( c == PhysType.CameraTypeEnum.CAMERA_BLIMP )
    {
      m_blimp_cam.Init();
    }
    update_camera_type(viewport);
  }


////////////////////////////////////////////////////////////
/// UNFORCE 
////////////////////////////////////////////////////////////
  void maybe_unforce_cameras()
  {
    for( int i = 0; i < m_viewports.Length; ++i )
    {
      var v = m_viewports[i];
      if( v.forced_camera_type == PhysType.CameraTypeEnum.CAMERA_MAX ) continue;

      if( v.forced_camera_type == PhysType.CameraTypeEnum.CAMERA_RACE_INTRO && GetApproxTimeToGreen() < 4f )
      {
        v.forced_camera_type = PhysType.CameraTypeEnum.CAMERA_MAX;
        v.camera_type = v.user_preferred_racing_camera_type;
        update_camera_type(i);
      }
    }
  }
/// FOCUS CAR
////////////////////////////////////////////////////////////

  void update_focus_car(int viewport)
  {
    PhysDLL.CameraSetFocusCar( m_viewports[viewport].focus_car, viewport );
  }

  /// <summary>
  /// Cycles the viewport's focus car. During replay playback, or when the focus car has no place
  /// from 1 to the racing car count, it steps by car index: with 40 racing cars, car 0 and dir -1
  /// gives (0-1+40)%40 = 39. Otherwise it steps by place and searches for the car holding it: place
  /// 40 with dir 1 gives 1+((40+1+39)%40) = 1, wrapping to first place. If no car reports that
  /// place, the focus is unchanged.
  /// </summary>
  void advance_focus_car( int viewport, int dir )
  {
    int num_racing_cars = CarList.GetGlobal().GetRacingCarCount();
    int focus_place = DORNEMEXPhysXProvider.GetGlobal().GetCarPlace( m_viewports[viewport].focus_car );

    if( DORNEMEXReplayController.GetGlobal().IsPlaybackMode()  // for playback don't cycle over places, since that generates lots of jumpy camera motion from caring about physics order
        || focus_place <= 0 || focus_place > num_racing_cars ) // focus car is not in race - it is elsewhere in the queue for the next race
    {
      m_viewports[viewport].focus_car = (m_viewports[viewport].focus_car + dir + num_racing_cars) % num_racing_cars;
      update_focus_car(viewport);
    }
    else
    {
      int new_focus_place =  1 + ((focus_place + dir + num_racing_cars-1) % num_racing_cars);

      for( int i = 0; i < num_racing_cars; ++i )
      {
        if( DORNEMEXPhysXProvider.GetGlobal().GetCarPlace(i) == new_focus_place )
        {
          m_viewports[viewport].focus_car = i;
          update_focus_car(viewport);
          return;
        }
      }
    }
  }


  /// <summary>
  /// Builds a 32-bit seed from two random halves, each below 65535: low 1 and high 2 give
  /// 2&lt;&lt;16|1 = 131073. A large high half sets the sign bit, so the seed can be negative.
  /// </summary>
  static int make_random_seed()
  {
    System.Random r = new System.Random();
    return r.Next(65535) | r.Next(65535) << 16;
  }


  /// <summary>
  /// Builds the camera lists that next_camera cycles through. Both start with CAMERA_NEAR_CHASE,
  /// which enforce_legal_camera relies on as the fallback. With more than one player the racing
  /// list is only near chase and bumper; a single player also gets first person, and debug builds
  /// add rear chase, overhead, TV and blimp. Needs m_player_cars to be set first.
  /// </summary>
  void init_camera_lists()
  {
    bool multi_player = m_player_cars.Length > 1;

    m_legal_cameras = new List<PhysType.CameraTypeEnum>();
    m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);

    if(!multi_player)
    {
      m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_FIRST);
      if(DORNEMEX.Policy.IsDebugBuild())
      {
        m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_REAR_CHASE);
      }
    }
    m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_BUMPER);
		if(!multi_player && DORNEMEX.Policy.IsDebugBuild() )
		{

			m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_OVERHEAD);
			m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_TV);
      m_legal_cameras.Add(PhysType.CameraTypeEnum.CAMERA_BLIMP);
		}
    m_legal_replay_cameras = new List<PhysType.CameraTypeEnum>();
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_FIRST);
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_REAR_CHASE);
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_BUMPER);
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_OVERHEAD);
    m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_TV);


    // The replay list includes the blimp only in debug or marketing builds.
    if(DORNEMEX.Policy.IsDebugBuild() || DORNEMEX.Policy.IsMarketingBuild())
    {
      m_legal_replay_cameras.Add(PhysType.CameraTypeEnum.CAMERA_BLIMP);
    }
  }


  public static DORNEMEXGameMaster TryGlobal() { return g_global; }
  /// <summary>
  /// Asserts that an instance exists; TryGlobal is the variant that returns null instead.
  /// </summary>
  public static DORNEMEXGameMaster GetGlobal() { DORNEMEXDebug.Assert(g_global != null); return g_global; }

  public bool IsPlayerCar( int car_idx ) { return GetPlayerIndex(car_idx) != -1;}

  /// <summary>
  /// Linear search of m_player_cars; returns the player index (also the viewport index) or -1 for
  /// an AI car.
  /// </summary>
  public int GetPlayerIndex( int car_idx )
  {
    for( int i = 0; i < m_player_cars.Length; ++i )
      if( m_player_cars[i] == car_idx ) return i;

    return -1;
  }

  public int GetPlayerCar( int player_idx ) { return m_player_cars[player_idx]; }
  public int GetPlayerCount() { return m_player_cars.Length; }
  public bool IsFocusCar( int car_idx )
  {
    for( int i = 0; i < m_viewports.Length; i += 1 )
    {
      if( m_viewports[i].focus_car == car_idx )  return true;
    }
    return false;
  }
  public int GetFocusCar( int viewport ) { return m_viewports[viewport].focus_car; }
	public PhysType.CameraTypeEnum GetCameraType( int viewport ) { return m_viewports[viewport].camera_type; }
  /// <summary>
  /// Reads the camera type reported in the last physics packet, which can differ from the requested
  /// type in GetCameraType.
  /// </summary>
  public PhysType.CameraTypeEnum GetCameraTypeFromPhysMessage(int viewport) { return m_physics_packet.viewport[viewport].camera_type; }
  public int GetMaxViewports() { return m_viewports.Length; }
  public PhysType.RaceFlag GetRaceFlag() { return m_current_flag; }
  public Overlay.ISeasonStandingState GetSeasonStandingState() { return m_season_standing_state; }
  public ICareerStatus GetCareerStatus() { return m_career_status_state; }



  public float GetApproxTimeToGreen()
  {
    return m_physics_packet.gameinfo.approximate_time_to_green;
  }

  public void ResetSafeToPauseCountdown()
  {
    // Requires one more unpaused NotifyUpdate before IsSafeToPause returns true.
    m_countdown_to_safe_pause = 1;
  }

  public bool IsSafeToPause() { return m_countdown_to_safe_pause == 0; }

  public float GetYellowFlagAutoSkipTimeRemaining()
  {
    // Clamped so callers never see a negative remaining time.
    return DORNEMEXMath.Max(0.0f, m_physics_packet.gameinfo.time_to_syf);
  }

  /// <summary>
  /// True when the physics provider flags any local player car for driving backwards; always false
  /// before Startup has enabled the session.
  /// </summary>
  public bool ShouldPlayerBeDisconnectedForDrivingBackwards()
  {
    if( HasPhysicsStarted() == false )
      return false;

    for( int i=0; i<m_player_cars.Length; i++ )
    {
      if( DORNEMEXPhysXProvider.GetGlobal().ShouldPlayerDisconnectForDrivingBackwards( m_player_cars[i] ) ) 
        return true;
    }

    return false;
  }

  public bool ShouldPlayerBeDisconnectedForBeingUnengaged()
  {
    if(!HasPhysicsStarted())
    {
      return false;
    }

    return m_unengaged_player_detector.ShouldPlayerBeDisconnected();
  }


  public PhysType.LCarStats GetFocusCarStats(int viewport)
  {
    PhysType.LCarStats stats = new PhysType.LCarStats();
    PhysDLL.LMPhysicsGetCarStats(stats, GetFocusCar(viewport) );
    return stats;
  }

  public PhysType.LDeityMessage GetDeityMessage() { return m_deity_msg; }

  /// <summary>
  /// Lap counts above 1000 are read as a time-limited contest rather than a real lap count.
  /// </summary>
  public bool IsContestTimeLimited() { return m_deity_msg.num_laps > 1000; }
  public int GetNumLaps() { return m_deity_msg.num_laps; }
  public float GetTimeRemaining() { return m_deity_msg.time_remaining; }
  public float GetHardTimeRemaining() { return m_deity_msg.hard_time_remaining; }

  /// <summary>
  /// Order matters here: player cars must be found before the camera lists and viewports are built,
  /// the scenario lap count and stage configuration must reach the options before PhysicsBegin, and
  /// cars are created between PhysicsBegin and PhysicsStart. The viewports and blimp camera must
  /// exist before ForceAllCameras, and m_record must be assigned before its lap event is
  /// subscribed.
  /// </summary>
  public void Startup(string track_name, PhysType.GameOptions go, CRecordProvider recordp, string driving_backwards_rule )
  {
    if(DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
    {
	    m_season_standing_state = new Overlay.DORNEMEXRealSeasonStandingState();
	    m_career_status_state = new DORNEMEXRealCareerStatusState();
    }
    else
    {
      m_season_standing_state = new Overlay.DORNEMEXFakeSeasonStandingState();
      m_career_status_state = new DORNEMEXFakeCareerStatusState();
    }

    m_current_flag = PhysType.RaceFlag.RF_INVALID;
    m_blimp_cam = new DORNEMEXBlimpCamera();
    if(!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
    {
      LoadPhysCam.DoLoadPhysCam(null);
    }
    CarList cl = CarList.GetGlobal();

    m_player_cars = find_player_cars(cl);

    init_camera_lists();
    var cp = DORNEMEX.Types.BaseMonoSingleton<RaceCameras.RaceCameraPackage,RaceCameras.RaceCameraPackage>.Instance;
    cp.SetMode(RaceCameras.VIEW_MODE.SINGLE);
    m_viewports = new Viewport[m_player_cars.Length];
    for( int i = 0; i < m_player_cars.Length; i += 1 )
    {
      m_viewports[i] = new Viewport();
      m_viewports[i].camera = cp.GetCamera(i);
      // The saved camera may not be legal for this session (for example a debug-only camera, or
      // first person in multiplayer), so it is replaced by near chase when needed.
      m_viewports[i].camera_type = enforce_legal_camera(DORNEMEX.GameState.GSProxy.playerState.GetCameraForPlayer(i));
      m_viewports[i].user_preferred_racing_camera_type = m_viewports[i].camera_type;
      m_viewports[i].focus_car = m_player_cars[i];
    }

    m_countdown_to_safe_pause = 1; // no pausing just @ start

    if( DORNEMEXOptionsHub.GetGlobal().GetScenario() != null )
    {
		  go.field_type = (int)PhysType.FieldType.Scenario;
      go.race_laps = DORNEMEXOptionsHub.GetGlobal().GetScenario().GetLapCount();
    }

    var sc = DORNEMEXOptionsHub.GetGlobal().GetStageConfiguration();
    PhysDLL.StageConfigure(ref sc);
    PhysDLL.PhysicsBegin( go, track_name, driving_backwards_rule, make_random_seed() );
    m_ai_custom_strength = go.ai_custom_strength;

    if( DORNEMEXOptionsHub.GetGlobal().GetScenario() != null )
    {
      DORNEMEXOptionsHub.GetGlobal().GetScenario().FlushCompleteScenario();
    }
    DORNEMEXCarCreator.CreateCars( cl );
    PhysDLL.PhysicsStart();
    PhysDLL.PhysicsUnpause();
    PhysDLL.PhysicsSetRaceday(true);

    m_camquality = new DORNEMEXShadowQualityManager(this);
    m_unengaged_player_detector = new UnengagedPlayerDetector(this);

    // Every viewport starts on the pit box camera and stays forced until UnforceCamera or
    // UnforceAllCameras releases it.
    ForceAllCameras(PhysType.CameraTypeEnum.CAMERA_PITBOX);

    m_enabled = true;
    m_record = recordp;
    m_physics_packet = get_physics_packet(m_viewports.Length);
    update_cameras( m_physics_packet );

    m_deity_msg = new PhysType.LDeityMessage();
    update_deity_message();

    m_stage_status = new PhysType.StageStatus();
    update_stage_status();

		m_record.NewLapEvent += NotifyNewLap;

    if( DORNEMEX.GameState.GSProxy.GetForceAIDriving() )
    {
      m_force_ai = true;
      PhysDLL.PlayerCarForceAI( m_force_ai );
    }

    DORNEMEX.GameState.IParticipantAngerCoordinator apac = DORNEMEX.GameState.GSProxy.gameState.GetParticipantAngerCoordinator();
    if( apac != null )
    {
      // Each participant flagged as starting the race angry is told to target the first player's
      // car.
      for( int c = 0; c < cl.Count(); ++c ) if( apac.IsParticipantStartingThisRaceMad(cl[c].passport.participant_id) ) PhysDLL.AISetHatingCar( c, m_player_cars[0] );
    }
  }

  /// <summary>
  /// Stops and ends the native physics session, clears the global instance and detaches the lap
  /// handler, after which NotifyUpdate does nothing.
  /// </summary>
  public void Destroy()
  {
    if(DORNEMEX.Types.BaseSingleton<DORNEMEXShadowQualityManager>.isInstantiated)
    {
      m_camquality.Destroy();
    }
    PhysDLL.PhysicsStop();
    PhysDLL.PhysicsEnd();
    m_enabled = false;
    g_global = null;

		m_record.NewLapEvent -= NotifyNewLap;
  }

  public bool HasPhysicsStarted()
  {
    return m_enabled;
  }

  public PhysType.LPhysicsPacket GetPhysicsPacket() { return m_physics_packet; }
	public void NotifyCautionSkipped()
	{
		if(CautionSkipped != null)
			CautionSkipped();
	}

  public PhysType.StageStatus GetStageStatus() { return m_stage_status; }

  /// <summary>
  /// Per-frame tick. The packet and race-control message are refreshed first because the flag,
  /// stage, camera and unforce steps below all read them. A pending single-step toggles pause once
  /// the physics tick has moved past the stored tick, and the safe-pause countdown only moves while
  /// unpaused.
  /// </summary>
  public void NotifyUpdate()
  {
    if( !m_enabled ) return;
    m_physics_packet = get_physics_packet(m_viewports.Length);
    update_deity_message();
    m_record.DispatchNotifications();
    update_flag_status();
    update_stage_status();
    update_cameras( m_physics_packet );
    maybe_unforce_cameras();
    m_unengaged_player_detector.Update();

    if( m_single_step_tick != 0 && m_single_step_tick != m_physics_packet.gameinfo.tick )
    {
      DORNEMEXPauseController.GetGlobal().TogglePaused();
      m_single_step_tick = 0;
    }

    if(!DORNEMEXPauseController.GetGlobal().IsPaused() && m_countdown_to_safe_pause > 0) m_countdown_to_safe_pause--;
  }

  public bool CanCycleView()
  {
    bool e = DORNEMEXReplayController.GetGlobal().IsPlaybackMode();
    // Cycling is offered only when the list for the current mode has more than one camera.
    return get_legal_cameras(e).Count > 1;
  }

  public void NotifyCycleView( int viewport )
  {
    next_camera( viewport, 1);
  }


  /// <summary>
  /// A restart that arrives before results have been consolidated is treated as an abandoned
  /// contest, so the record's results are thrown away rather than kept.
  /// </summary>
  public void NotifyAboutToRestartRaceMode()
  {
    if(AboutToRestartNewRaceModeEvent != null)
      AboutToRestartNewRaceModeEvent();

    if(!m_record.HasConsolidated())
    {
      NotifyContestOver(true);
    }
    m_single_step_tick = 0;
  }

  /// <summary>
  /// Reports a finished race for player 0 only. Places from the record provider are 0-based, so
  /// place 0 is a win and the analytics finish position is place + 1. Feeds track ratings and the
  /// race results handler, then season standings, scenario completion, anger incidents,
  /// leaderboards when a net connection exists, and post-race analytics when there is no net game
  /// model.
  /// </summary>
  void update_race_results()
  {
    int p = GetPlayerCar(0);
    var gridx = DORNEMEXOptionsHub.GetGlobal();
    var cl = CarList.GetGlobal();
    var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();

    DORNEMEXTrackRatingController trc = gridx.GetTrackRatingController();
    DORNEMEX.Game.RaceResultsHandler rrh = gridx.GetRaceResultsHandler();

    int plc = rp.GetPlaceByCar(p);

    trc.UpdateRatings(rp.GetBestLapTimeByCar(p), plc == 0);

    var pri = new DORNEMEX.Game.PlayerRaceResult.PRInput();
    pri.car = p;
    pri.track_rating = trc.GetReturnRating();
    pri.track_distance = gridx.GetEventInfo().track.trackLength;
    rrh.NotifyRaceFinished( cl, rp, pri );

    if(m_season_standing_state.HasSeasonProgress())
    {
      IStageResultHandler sr_handler = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler();
      var part_race_results_list = new List<DORNEMEX.GameState.ISPParticipantRaceResults>();

      // Walks places 0 to racing count minus 1 and maps each to its car, so the standings list is
      // in finishing order; r.place is the car's qualifying place.
      for( int c = 0; c < cl.GetRacingCarCount(); ++c )
      {
        int real_c = rp.GetCarByPlace(c);
        PhysType.DetailedQualifyResult r;
        PhysDLL.QMGetQualifyResult(out r, real_c);
        DORNEMEX.GameState.SeasonProgress.SPParticipantRaceResults part_race_results = new DORNEMEX.GameState.SeasonProgress.SPParticipantRaceResults( 
          cl[real_c].passport.participant_id,
          cl[real_c].passport.persona_id,
          sr_handler.FindTotalAccruedStagePoints(cl[real_c].passport.participant_id),
          sr_handler.FindTotalStageWins(cl[real_c].passport.participant_id),
          rp.GetLapsLedByCar(real_c),
          rp.GetPlaceByCar(real_c),
          r.place,
          rp.GetBestLapTimeByCar(real_c),
          trc.GetRecentSpeedRating()
        );
        part_race_results_list.Add(part_race_results);
      }
      DORNEMEX.GameState.GSProxy.gameState.GetStandingsResultsHandler().SubmitRaceResults( part_race_results_list.ToArray() );
    }
    
    var scenario = gridx.GetScenario();
    if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() && scenario != null && scenario.CheckResult() )
    {
      IScenarioManager sm = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager();
      // the state check is a client issue. 
      // forcing "num_completions" to go up (or calling again) will have no negative effect
      // also, suppress calling this if the scenario already happenned
      if(!sm.IsCurrentScenarioComplete())
      {
        rrh.NotifyCompletedScenario();
      }
      sm.SetCurrentScenarioCompleted();
    }

    DORNEMEX.GameState.IParticipantAngerCoordinator apac = DORNEMEX.GameState.GSProxy.gameState.GetParticipantAngerCoordinator();
    if( apac != null )
    {
      for( int i = 0; i < cl.Count(); ++i )
      {
        bool inc = PhysDLL.AIIsAngryIncidentTriggered(i);
        if (inc) {apac.NotifyIncidentOccurred(cl[i].passport.participant_id);}
      }
    }

    DORNEMEX.GameState.INetGameModel cnw = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
    if(cnw != null)
    {
      if(cnw.Connection() != null)
      {
        DORNEMEX.LeagueType ln = gridx.GetLeague();
        TrackId tn = gridx.GetEventInfo().track.id;
        bool st = D2DOptionsBridge.GetStabiltyHelp(DORNEMEX.GameState.GSProxy.playerState.GetSettingsData()  , DORNEMEX.GameState.GSProxy.gameState.GetSettingsOverrider());
        LeaderboardHelper.SimulationMode si = LeaderboardHelper.GetSimulationMode(st);
        float lt = rp.GetBestLapTimeByCar(p);
        // Lap times above this threshold are submitted to the leaderboard as -1.
        if(lt > 1.7014117e+38f) {lt = -1f;}
        bool wo = (rp.GetPlaceByCar(p) == 0);
        cnw.SubmitLeaderboardData(tn, ln, si, lt, wo);
      }
    }

    //post race analytics
    if(cnw == null)
    {
      var gstate = DORNEMEX.GameState.GSProxy.gameState;

      var post_analytics = new WebAPI.PostRaceAnalyticsData();
      var pst = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();

      // The user id is the hash code of the player name, not the name itself.
      post_analytics.user_id = DORNEMEX.GameState.GSProxy.GetPlayerName(0).GetHashCode();
      post_analytics.platform = DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().platform.ToString();
      post_analytics.gamestate_name = gstate.GetAnalyticsName();
      post_analytics.league = gridx.GetLeague().ToString();
      if(gridx.GetScenario() != null)
      {
        post_analytics.event_name = gridx.GetScenario().m_display.friendlyName;
      }
      else
      {
        post_analytics.event_name = gridx.GetEventInfo().eventName;
      }
      post_analytics.track_name = gridx.GetEventInfo().track.trackName;
      post_analytics.custom_setup = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager().GetCurrentSetupInfo(0).adjustable;
      post_analytics.stability_help = pst.stabilityHelp;
      post_analytics.auto_trans = pst.automaticTransmission;
      post_analytics.damage = pst.damage.ToString();
      post_analytics.pqr = gstate.GetGameStatePolicy().pqrSetting.ToString();
      post_analytics.jingle = JinglePlayer.GetSelectedPlayerJingle();
      DORNEMEX.GameState.TrackSettings.Data settings = gstate.GetTrackSettingsData();
      if(settings != null)
      {
        post_analytics.settings = new WebAPI.PostRaceAnalyticsData.Settings();
        post_analytics.settings.race_length = settings.raceLength.ToString();
        post_analytics.settings.ai_factor = settings.aiFactor.ToString();
        post_analytics.settings.custom_ai = settings.custom_ai;
        post_analytics.settings.wear = settings.wearFactor.ToString();
        post_analytics.settings.flags = settings.flag.ToString();
        post_analytics.settings.stages = settings.enableStages.ToString();
        post_analytics.settings.career_difficulty = settings.careerDifficulty.ToString();
      }
      post_analytics.ai_strength = m_ai_custom_strength;
      PhysType.DetailedQualifyResult qr;
      PhysDLL.QMGetQualifyResult( out qr, p );
      post_analytics.start_pos = qr.place; 
      if(qr.is_valid) {post_analytics.qualify_time = qr.lap_time;}
      else {post_analytics.qualify_time = -1f;}
      post_analytics.finish_pos = plc + 1;
      post_analytics.fastest_lap = rp.GetBestLapTimeByCar(p);
      post_analytics.total_races = DORNEMEX.GameState.GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(0);

      DORNEMEX.Types.BaseSingleton<NewsfeedManager>.Instance.SubmitPostRaceAnalytics(post_analytics);
    }
  }

  /// <summary>
  /// Closes the current contest. Physics is told the race is over first, and qualifying is marked
  /// complete in both outcomes. An abandoned contest drops the results and raises AbandonModeEvent;
  /// otherwise results are consolidated (races only), ContestResultsAreReadyEvent fires, and race
  /// results are reported.
  /// </summary>
  public void NotifyContestOver(bool abandoned)
  {
    PhysDLL.PhysicsPostRace();
    PhysType.RaceMode t = PhysDLL.GetRaceMode();
    if( t == PhysType.RaceMode.RM_QUALIFY ) PhysDLL.QMNotifyQualifyStageIsComplete( abandoned );
    if( abandoned )
    {
      m_record.AbandonResults();
      if( AbandonModeEvent != null ) AbandonModeEvent();
    }
    else
    {
      if( t == PhysType.RaceMode.RM_RACE ) m_record.ConsolidateRaceResults();

      m_record.NotifyConsolidateComplete();

      if(ContestResultsAreReadyEvent != null)
        ContestResultsAreReadyEvent(t);

      if(t == PhysType.RaceMode.RM_RACE)
      {
        update_race_results();
      }
    }
  }

  public void NotifyKeyEvent()
  {
  }

  /// <summary>
  /// Raises RestartNewRaceModeEvent, blocks pausing again until the next unpaused update, and tells
  /// the stage result handler about the new mode.
  /// </summary>
  public void NotifyNewRaceMode(PhysType.RaceMode rm_option)
  {
    if(RestartNewRaceModeEvent != null)
      RestartNewRaceModeEvent(rm_option);

    m_countdown_to_safe_pause = 1;
    IStageResultHandler srh = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler();
    if( srh != null ) srh.NotifyRestartNewRaceMode(rm_option);
  }

  /// <summary>
  /// Lap handler subscribed to the record provider. Laps by AI cars and lap 0 are ignored. A stored
  /// fastest lap of 0 counts as unset, so the first lap always replaces it; otherwise a stored 30.5
  /// is replaced by a time of 30.2 but not by 30.8. The lap time is also sent to the net connection
  /// when one exists.
  /// </summary>
  public void NotifyNewLap(int car, int lap, float time, int pos)
  {
    int p = GetPlayerIndex(car);
    if (p < 0) {return;}
    if (lap == 0) {return;} //preroll
    var c = DORNEMEXOptionsHub.GetGlobal().GetLeague();
    var l = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.id;
    var g = DORNEMEX.GameState.GSProxy.playerState.GetTrackRecord(c, l, p);

    if( Mathf.Approximately(g.fastest_lap, 0f) || g.fastest_lap > time ) g.fastest_lap = time;

    DORNEMEX.GameState.INetGameModel n = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
    if(n != null)
    {
      DORNEMEX.GameState.INetGameConnection nc = n.Connection();
      if(nc != null)
      {
        nc.SubmitLapTime(time);
      }
    }
  }

  /// <summary>
  /// Clears the forced state and, for ReturnToPlayerCamera outside replay, restores the player's
  /// preferred racing camera. The native camera is updated and CameraChangedEvent raised in every
  /// case, even when the type did not change.
  /// </summary>
  public void UnforceCamera(int viewport, UnforceType t)
  {
    var vp = m_viewports[viewport];
    vp.forced_camera_type = PhysType.CameraTypeEnum.CAMERA_MAX;
    if( t == UnforceType.ReturnToPlayerCamera )
    {
      if( DORNEMEXReplayController.GetGlobal().IsPlaybackMode() == false )
      {
        vp.camera_type = vp.user_preferred_racing_camera_type;
      }
    }


    update_camera_type(viewport);
  }

  public void ForceCamera( int viewport, PhysType.CameraTypeEnum c )
  {
    var vp = m_viewports[viewport];
    // Sets both the forced marker and the active type, so maybe_unforce_cameras can tell which
    // camera was imposed.
    vp.forced_camera_type = vp.camera_type = c;
    update_camera_type(viewport);
  }

  public void UnforceAllCameras(UnforceType t)
  {
    for( int i = 0; i < m_viewports.Length; ++i ) UnforceCamera(i, t);
  }

  public void ForceAllCameras( PhysType.CameraTypeEnum c )
  {
    for( int i = 0; i < m_viewports.Length; ++i ) ForceCamera( i, c );
  }

  /// <summary>
  /// Refetches Unity cameras from the camera package, replacing any set by GiveCameraBack or
  /// cleared by ForgetCamera.
  /// </summary>
  public void UpdateViewportCameras()
  {
    var cp = DORNEMEX.Types.BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance;
    for( int i = 0; i < m_viewports.Length; ++i ) m_viewports[i].camera = cp.GetCamera(i);
  }

  /// <summary>
  /// With the camera null, update_cameras leaves this viewport alone until GiveCameraBack or
  /// UpdateViewportCameras sets one again.
  /// </summary>
  public void ForgetCamera( int idx )
  {
    m_viewports[idx].camera = null;
  }

  public void GiveCameraBack( int idx, Camera cam )
  {
    m_viewports[idx].camera = cam;
  }

  public int GetCurrentViewportCount()
  {
    // Reports 1 in single-view mode, which Startup sets, and one per player otherwise.
    return DORNEMEX.Types.BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance.GetMode() == RaceCameras.VIEW_MODE.SINGLE ? 1 : m_viewports.Length;
  }

  /// <summary>
  /// Keeps the new strength so post-race analytics report the skill in effect, and reloads the
  /// native AI with the custom strength setting.
  /// </summary>
  public void ReloadAiSkill( int skill )
  {
    m_ai_custom_strength = skill;
    PhysDLL.PhysTaskReloadAISkill(PhysType.AIStrength.AI_CUSTOM, skill);
  }
}
