/*
 * Bridges a native physics simulation to Unity scene objects for a set of cars. CreateCar and
 * CreateGhostCar build each car's GameObject tree, rigidbody, colliders, shell and wheels, and
 * store them in a list whose position equals the car index. Each FixedUpdate steps the native
 * library, opens a physics tick and hands queued Unity contact and trigger events to the client;
 * whichever of the next Update or FixedUpdate comes first closes that tick and pushes each
 * simulated rigidbody's pose and velocities back through PxObject. Each Update reads every car's
 * packet, moves packet-driven cars, updates sounds and places wheels and surface effects through
 * WheelArray. NotifyAwake must run before Enable and before any car is created, and the per-frame
 * notifications do nothing until Enable.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// Concrete implementation of a PhysX provider.
public class DORNEMEXPhysXProvider :
  NHostData.IPhysXProvider
  {

  /// <summary>
  /// Callback type for listeners added with AddNewCarPacketNotification; grab_car_packets invokes
  /// it with the car's packet right after reading it from the native library each Update.
  /// </summary>
  public delegate void NewCarPacketNotification_f(PhysType.LCarPacket p);

  // Tweaks ////////////////////////////
  const float THROW_DIRT_SKID_AMT = 0.2f;
  /// <summary>
  /// Skid-amount thresholds read by WheelArray: above 0.2 a rear wheel on dirt may throw dirt,
  /// above 0.25 it leaves dirt skid marks, and above 0.3 it may raise dirt clouds.
  /// </summary>
  const float DIRT_SHOULD_SKID_AMT = 0.25f;
  const float DIRT_SHOULD_GENERATE_CLOUDS_SKID_AMT = 0.3f;
  //////////////////////////////////////

  List<CachedContactNotification> m_contact_q;
  /// <summary>
  /// Contact and trigger events that PxObject queues during Unity's physics step;
  /// do_phys_collision_callbacks forwards them to the client and empties both lists, and restarting
  /// a race mode or teleporting a car discards pending entries.
  /// </summary>
  List<CachedTriggerNotification> m_trigger_q;

  /// <summary>
  /// Next car index to hand out; reset to zero in NotifyAwake and incremented by both car creation
  /// paths, so it always equals m_rco.Count after a creation completes.
  /// </summary>
  int m_created_car_count; // Modified on new car

  /// <summary>
  /// Client set through SetClient; it receives contacts, triggers and per-tick rigidbody state, so
  /// it must be set before the first FixedUpdate flushes events.
  /// </summary>
  NHostData.IPhysXClient m_pxclient;
  /// <summary>
  /// Set by Enable; until then NotifyUpdate and NotifyFixedUpdate return at once.
  /// </summary>
  bool m_enabled;

  // In the event we want to remove all effects
  GameObject m_root_runtime_tree;
  /// <summary>
  /// Source of viewport, focus car and camera type for update_sounds, and of the race-mode restart
  /// event.
  /// </summary>
  DORNEMEXGameMaster m_gm;

  // Can't make arr of structs; need to new() each
  class RuntimeCarObjects {
    /// <summary>
    /// Latest packet read from the native library for this car; every reader in this class works
    /// from this copy.
    /// </summary>
    public PhysType.LCarPacket cp;

    // Folder to which wheels and body are linked
    public GameObject root_gameobject;
    /// <summary>
    /// Null for ghost cars, which makes HasPX false; code paths that need a simulated rigidbody
    /// check HasPX first.
    /// </summary>
    public PxObject px;
    public WheelArray wa;
    public DORNEMEXEngineSoundController esc;
    public DORNEMEXEngineSmokeController smoke_controller;
    public DORNEMEXTireSoundController tsc;
    public DORNEMEXMiscSoundController msc;
    /// <summary>
    /// Multicast delegate built up by AddNewCarPacketNotification; stays null when no listener was
    /// added.
    /// </summary>
    public NewCarPacketNotification_f new_packet_notify_event;
    public Rigidbody rb;

    /// <summary>
    /// Starts every reference empty; the creation methods fill in only the parts each kind of car
    /// has, so ghost cars keep null px and sound controllers.
    /// </summary>
    public RuntimeCarObjects() {
      cp = new PhysType.LCarPacket();
      px = null;
      wa = null;
      esc = null;
      smoke_controller = null;
      tsc = null;
      msc = null;
      rb = null;
    }

    /// <summary>
    /// True only for cars made by CreateCar, whose rigidbody is simulated and whose state is sent
    /// back to the client each tick.
    /// </summary>
    public bool HasPX() {
      return px != null;
    }
    public bool HasSoundControllers() {
      return px != null;
    }

  };
  /// <summary>
  /// Per-car objects; list position is the car index used by CarList, by LMPhysicsGetCarPacket and
  /// by every public getter.
  /// </summary>
  List<RuntimeCarObjects> m_rco;
  ICarGraphicalObjectCreator m_cargoc;
  Mesh m_collmesh;

  // Used to update tires on the floor
  DORNEMEXTireSmokeController m_tiresmoke;

  // PAUSE ///////////////////////////
  DORNEMEXPauseController m_pause;

  // REPLAY //////////////////////////
  DORNEMEXReplayController m_replay;

  /// <summary>
  /// One shared low-friction material assigned to each car's mesh and wall sphere colliders.
  /// </summary>
  PhysicMaterial m_car_material;

  // Production ctor
  public DORNEMEXPhysXProvider() {

    // Builds resources that need no scene: the shared collision mesh, pause and replay controllers
    // and the car material. It also registers this instance as the one returned by GetGlobal, and
    // a later construction replaces it.
    m_collmesh = CarCollisionMeshCreator.CreateMesh();
    m_pause = new DORNEMEXPauseController();
    m_replay = new DORNEMEXReplayController();

    m_car_material = make_car_material();

    g_global = this;
  }

  // Called at Startup for you to prepare resources, such as containers
  public void Enable() {

    // Uses m_root_runtime_tree as the smoke controller's parent, so NotifyAwake must already have
    // run; tire smoke in update_single_whatever is skipped while m_tiresmoke is null.
    m_tiresmoke = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateTireSmokeController(m_root_runtime_tree.transform);

    m_enabled = true;
  }

  /////////////// IMPLEMENTED!
  void NHostData.IPhysXProvider.SetClient(NHostData.IPhysXClient c) {
    // The client receives every contact, trigger and rigidbody update from this provider.
    m_pxclient = c;
  }
  private GameObject create_car_folder(int car_idx) {

    // Names the folder from the car's CarList entry, for example "Car3 #12 AI_CAR", so car_idx
    // must be a valid CarList index.
    string s = String.Format("Car{0} #{1} {2}", car_idx,
        CarList.GetGlobal()[car_idx].driver_number,
        CarList.GetGlobal()[car_idx].car_type);

    // Parents each car folder under the runtime root so that all cars can be removed together.
    return new GameObject(s) { transform = { parent = m_root_runtime_tree.transform } };
  }

  void NHostData.IPhysXProvider.CreateGhostCar(PhysType.LFrame f, CalmeNo.Point3D model_offset) {
    // Takes the next index before anything is built, so ghost and simulated cars share one
    // numbering.
    int i = m_created_car_count++;

    // The 'top level' object: This GameObject is a folder that manages
    // the lifecyle of all effects created by the car being simulated.

    GameObject car_folder = create_car_folder(i);

    // This is the pointer the simulation is tracking for the
    // car as a whole.

    GameObject phys_root = new GameObject("car");
    // The "car" object under the folder is what maybe_enslave_cars_to_carpacket_locations moves to
    // the packet pose every Update, because a ghost car has no PxObject.
    phys_root.transform.parent = car_folder.transform;

    // Ghost cars get no sound or smoke controllers and no PxObject, so update_sounds and the
    // effects branch of update_single_whatever skip them.
    RuntimeCarObjects rco = new RuntimeCarObjects();
    rco.root_gameobject = phys_root;
    // Wheels sit under the folder rather than under the body, so UpdateWheelPacket sets their
    // world poses directly from the packet.
    rco.wa = new WheelArray(car_folder.transform, i, m_cargoc);

    // Note here that the ghost car has no collider, and has nothing to do with world collisions.
    Rigidbody rb = phys_root.AddComponent<Rigidbody>();
    // Kinematic with collisions off: Unity neither moves the ghost nor lets it collide, and only
    // the packet pose places it.
    rb.isKinematic = true;
    rb.detectCollisions = false;
    rco.rb = rb;

    // The body mesh hangs under an extra node so that model_offset shifts the visible shell
    // without moving the tracked pose.
    GameObject gfx_root = new GameObject("gfx-root");
    gfx_root.transform.parent = phys_root.transform;

    // Ensures car body and wheels in this
    // nested heirarchy match up
    gfx_root.transform.localPosition = model_offset.Convert();
    gfx_root.transform.localRotation = Quaternion.identity;

    GameObject shell = m_cargoc.MakeCarShell(i);
    shell.transform.parent = gfx_root.transform;
    shell.transform.localPosition = Vector3.zero;
    shell.transform.localRotation = Quaternion.identity;

    // The list position must equal the index just taken; any other order of additions would
    // mismatch packets and cars.
    DORNEMEXDebug.Assert(m_rco.Count == i);
    m_rco.Add(rco);
  }

  // Object returned to NHostData for data transfer and other integration.
  // We handle creating colliders (for wall collisions) and car shell,
  // but the wheels are handled standalone.
  NHostData.IPhysXObject NHostData.IPhysXProvider.CreateCar(PhysType.LFrame f, float mass, CalmeNo.Point3D inertia_tensor, CalmeNo.Point3D model_offset, System.IntPtr user) {

    // Same index scheme as CreateGhostCar; the index selects the CarList entry, the engine sound
    // setup and the native packet slot.
    int i = m_created_car_count++;

    // The 'top level' object: This GameObject is a folder that manages
    // the lifecyle of all effects created by the car being simulated.

    GameObject car_folder = create_car_folder(i);

    // The warehouse prefab is expected to carry a Rigidbody and the engine, tire, misc sound and
    // engine smoke components that are fetched below.
    GameObject phys_root = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateCarRigidBody();
    phys_root.name = "phys";
    phys_root.transform.parent = car_folder.transform;

    RuntimeCarObjects rco = new RuntimeCarObjects();
    rco.root_gameobject = phys_root;

    // Bind script to set the proper engine audio states
    rco.esc = phys_root.gameObject.GetComponent<DORNEMEXEngineSoundController>();
    // These controllers are stored for update_sounds and the engine smoke update; without them in
    // the prefab those per-frame calls would hit null references.
    rco.tsc = phys_root.gameObject.GetComponent<DORNEMEXTireSoundController>();
    rco.msc = phys_root.gameObject.GetComponent<DORNEMEXMiscSoundController>();
    rco.smoke_controller = phys_root.gameObject.GetComponent<DORNEMEXEngineSmokeController>();

    rco.wa = new WheelArray(car_folder.transform, i, m_cargoc);
    
    // Center of mass is forced to zero because UpdatePXObject asserts it stays at the origin; pose
    // is written to both the rigidbody and its transform so they agree before Unity's next physics
    // step.
    Rigidbody rb = phys_root.GetComponent<Rigidbody>();
    rb.mass = mass;
    rb.centerOfMass = Vector3.zero;
    rb.inertiaTensor = inertia_tensor.Convert();
    rb.position = f.pos.Convert();
    rb.rotation = f.q.Convert();
    phys_root.transform.position = f.pos.Convert();
    phys_root.transform.rotation = f.q.Convert();
    rco.rb = rb;

    // This component bridges the gap between the
    // C++-based engine and Unity with simple,
    // clear data flow
    PxObject px = phys_root.AddComponent<PxObject>();
    px.SetUser(user);
    px.SetPX(this);
    rco.px = px;

    DORNEMEXEngineSoundController esc = phys_root.GetComponent<DORNEMEXEngineSoundController>();
    esc.Setup(i);
    
    // The AI diagnostic is added only when MGIAIDiagnostic allows it.
    if (MGIAIDiagnostic.ShouldAddAIDiagnostics()) {
      var aid = phys_root.AddComponent<MGIAIDiagnostic>();
      aid.Initialize(i);
    }

    // ShouldAddPlayerCarPhysicsDash returns false, so as written no physics dashboard is attached
    // and px keeps a null observer.
    if (ShouldAddPlayerCarPhysicsDash() && CarList.GetGlobal()[i].IsPlayerCar()) {
      var dash = phys_root.AddComponent<DORNEMEXPhysicsDiagnostic>();
      dash.SetPauseHandler(m_pause);
      px.SetObserver(dash);
    }

    // Wall spheres live on a layer named "Car-NoCNoT", which SetCollisionEnabled uses for
    // wall-only collision, so they stay wall-only whatever layer the mesh collider later gets.
    GameObject colliders_on_wall = new GameObject("sphere_colliders");
    colliders_on_wall.layer = LayerMask.NameToLayer("Car-NoCNoT");
    colliders_on_wall.transform.parent = phys_root.transform;
    colliders_on_wall.transform.localRotation = Quaternion.identity;

    // Adds six small spheres near the car's front and rear edges; SetModelOffset later moves their
    // parent to line up with the body.
    add_wall_sphere_colliders(colliders_on_wall);
    px.SetWallSphereParent(colliders_on_wall);

    // The convex mesh collider handles terrain and car contacts; SetCollisionEnabled changes only
    // this object's layer, so it selects what the car hits.
    var term_and_car_collider = new GameObject("mesh_collider");
    term_and_car_collider.transform.parent = phys_root.transform;
    term_and_car_collider.transform.localRotation = Quaternion.identity;
    MeshCollider mesh_collider = term_and_car_collider.AddComponent<MeshCollider>();
    mesh_collider.convex = true;
    mesh_collider.sharedMesh = m_collmesh;
    mesh_collider.material = m_car_material;

    px.SetColliderObject(term_and_car_collider);

    // The shell is placed under the simulated body; its local position comes from SetModelOffset
    // rather than being zeroed here.
    GameObject shell = m_cargoc.MakeCarShell(i);
    shell.transform.parent = phys_root.transform;
    shell.transform.localRotation = Quaternion.identity;
    px.SetGFX(shell);
    // Needs the collider, sphere parent and GFX references set just above, because it moves all
    // three at once.
    px.SetModelOffset(model_offset);
   

    // Same invariant as for ghost cars: list position must equal the car index.
    DORNEMEXDebug.Assert(m_rco.Count == i);
    m_rco.Add(rco);

    return px;
  }

  /// <summary>
  /// Gate for attaching the player-car physics dashboard in CreateCar.
  /// </summary>
  private static bool ShouldAddPlayerCarPhysicsDash() {
    return false;
  }

  private void add_wall_sphere_colliders(GameObject g) {
    // i runs -1, 0 and 1, giving x offsets of -0.8, 0 and 0.8; each pass adds one sphere at z 2
    // and one at z -2.5, six spheres of radius 0.25 in all.
    for (int i = -1; i < 2; ++i) {
      var sphere = g.AddComponent<SphereCollider>();
      sphere.radius = 0.25f;
      sphere.center = new Vector3(i*0.8f, 0.25f, 2f);
      sphere.material = m_car_material;

      var sphere2 = g.AddComponent<SphereCollider>();
      sphere2.radius = 0.25f;
      sphere2.center = new Vector3(i*0.8f, 0.25f, -2.5f);
      sphere2.material = m_car_material;
    }
  }

  /// <summary>
  /// Per-car frame update: wheels first, so that the effect generators read this frame's wheel
  /// packets; then surface effects and engine smoke for simulated cars while unpaused; then front
  /// suspension compression for any handler under the body.
  /// </summary>
  private void update_single_whatever(ref WheelArray wa, ref PhysType.LCarPacket cp, int i) {

    wa.UpdateWheelPacket(0, ref cp.wheel_lf, cp.alpha);
    wa.UpdateWheelPacket(1, ref cp.wheel_rf, cp.alpha);
    wa.UpdateWheelPacket(2, ref cp.wheel_lr, cp.alpha);
    wa.UpdateWheelPacket(3, ref cp.wheel_rr, cp.alpha);

    // Tire effects go here, so we can take into account
    // which direction may be the floor against which they
    // could act on

    if (!m_pause.IsPaused() && m_rco[i].HasPX()) {
      // Effects use the simulated body's up and forward axes, so tire contact points follow the
      // car when it is tilted or upside down.
      Rigidbody rb = m_rco[i].px.GetRigidBody();

      Vector3 car_basis_y = rb.transform.up;
      Vector3 car_basis_z = rb.transform.forward;
      if (m_tiresmoke != null) {
        wa.GenerateSmoke(m_tiresmoke, rb, car_basis_y, car_basis_z, i);
        // Skid marks are drawn only when the replay controller allows them, and only when a smoke
        // controller exists.
        if (m_replay.SkidsAllowed()) {
          wa.GenerateSkid(car_basis_y);
        }
      }
      wa.GenerateDirt(car_basis_y, rb.transform.forward, rb.velocity);
      wa.GenerateGrass(car_basis_y, rb.transform.forward, rb.velocity);
      bool idling = (cp.status_flags & (uint) PhysType.LCarPacket.STATUS_FLAG.RPM_IDLING) != 0;
      m_rco[i].smoke_controller.NotifyUpdate(idling);
    }

    // Uses rco.rb rather than px, so this part also runs for ghost cars.
    Transform flat_rb_xform = m_rco[i].rb.transform;

    float front_left_compression = wa.GetWheelCompression(0, flat_rb_xform);
    float front_right_compression = wa.GetWheelCompression(1, flat_rb_xform);
    // Takes the larger front-wheel offset along the body's up axis; for example -0.30 and -0.25
    // give -0.25.
    float comp_amt = DORNEMEXMath.Max(front_left_compression, front_right_compression);

    IWheelCompressionHandler handler = flat_rb_xform.GetComponentInChildren<IWheelCompressionHandler>();
    if (handler != null) {
      handler.UpdateWheelCompression(comp_amt);
    }
  }

  /// <summary>
  /// Runs every Update and on race-mode restart; cars without a WheelArray are skipped.
  /// </summary>
  void update_wheel_positions_and_efx() {

    for (int i = 0; i < m_rco.Count; ++i) {
      RuntimeCarObjects rco = m_rco[i];
      if (rco.wa != null)
        update_single_whatever(ref rco.wa, ref rco.cp, i);
    }
  }

  /// <summary>
  /// Event handler registered in NotifyAwake: pending contacts from the old mode are discarded and
  /// wheels are re-placed from the packets already held.
  /// </summary>
  void notify_restart_new_race_mode(PhysType.RaceMode rm) {

    // Wipe out pending notifications
    m_contact_q.Clear();
    m_trigger_q.Clear();

    update_wheel_positions_and_efx();
  }

  /// <summary>
  /// Order matters: contacts and then triggers go to the client, both queues are emptied, and only
  /// then is the native physics loop released; releasing earlier would let the loop run before it
  /// has seen this step's events.
  /// </summary>
  void do_phys_collision_callbacks() {

    for (int i = 0; i < m_contact_q.Count; ++i) {
      var c = m_contact_q[i];

      m_pxclient.NotifyContact(c.user, c.impulse, c.position, c.surface_type, c.other);
    }
    m_contact_q.Clear();

    for (int i = 0; i < m_trigger_q.Count; ++i) {
      
      var c = m_trigger_q[i];
      m_pxclient.NotifyTrigger(c.user, c.surface_type);
    }
    m_trigger_q.Clear();

    // Release physics loop!
    PhysDLL.PhysTaskNotifyCollisionCallbacksAreComplete();
  }

  /// <summary>
  /// Sends every simulated car's rigidbody state to the client, then releases the native loop only
  /// when not paused.
  /// </summary>
  void update_px_object_state() {
    for (int i = 0; i < m_rco.Count; ++i) {
      if (m_rco[i].HasPX()) {
        m_rco[i].px.UpdatePXObject(m_pxclient);
      }
    }

    if (!m_pause.IsPaused()) {
      // Release physics loop!
      PhysDLL.PhysTaskNotifyPhysicsUpdateIsComplete();
    }
  }

  /// <summary>
  /// Delivers queued events, then runs the native section that follows them.
  /// </summary>
  void flush_collision_events() {
    do_phys_collision_callbacks();
    PhysDLL.PhysTaskPXSectionB();
  }

  /// <summary>
  /// Reads each car's packet by list index, then invokes that car's listeners with the new data.
  /// </summary>
  void grab_car_packets() {
    for (int i = 0; i < m_rco.Count; ++i) {
      PhysDLL.LMPhysicsGetCarPacket(m_rco[i].cp, i);
      if (m_rco[i].new_packet_notify_event != null) {
        m_rco[i].new_packet_notify_event(m_rco[i].cp);
      }
    }
  }

  /// <summary>
  /// The listed cameras are treated as outside the car; any other camera type, including values
  /// added to the enum later, counts as in-car.
  /// </summary>
  static bool is_in_car_camera(PhysType.CameraTypeEnum t) {

    switch (t) {
    case PhysType.CameraTypeEnum.CAMERA_AERIAL:
    case PhysType.CameraTypeEnum.CAMERA_BLIMP:
    case PhysType.CameraTypeEnum.CAMERA_FINISHLINE:
    case PhysType.CameraTypeEnum.CAMERA_PITFORK:
    case PhysType.CameraTypeEnum.CAMERA_PITBOX:
    case PhysType.CameraTypeEnum.CAMERA_PITSTOP:
    case PhysType.CameraTypeEnum.CAMERA_RACE_INTRO:
    case PhysType.CameraTypeEnum.CAMERA_TV:
      return false;
    default:
      return true;
    }
  }

  void update_sounds() {
    int focus_car;
    bool in_interior;

    // Only a single viewport gives a focus car and interior view; with split screen, focus_car is
    // -1 so no car counts as focused and interior sound is off.
    int vpc = m_gm.GetCurrentViewportCount();
    if (vpc == 1) {
      focus_car = m_gm.GetFocusCar(0);
      in_interior = is_in_car_camera(m_gm.GetCameraType(0));
    }
    else {
      focus_car = -1;
      in_interior = false;
    }

    for (int i = 0; i < m_rco.Count; ++i) {
      if (m_rco[i].HasSoundControllers()) {
        var cp = m_rco[i].cp;
        bool focused = (i == focus_car);
        // Each controller reads packet fields: engine gets focus, interior, local-player flag, rpm
        // and throttle; misc sound gets focus, reverse flag and gear.
        m_rco[i].esc.UpdateState(focused, in_interior, (cp.status_flags & (uint) PhysType.LCarPacket.STATUS_FLAG.LOCAL_PLAYER_CAR) != 0, cp.rpm, cp.throttle);
        m_rco[i].tsc.UpdateState(in_interior, cp);
        m_rco[i].msc.UpdateState(focused, (cp.status_flags & (uint) PhysType.LCarPacket.STATUS_FLAG.IN_REVERSE) != 0, cp.gear);
      }
    }
  }

  /// <summary>
  /// Packet-driven cars are moved here every Update, after grab_car_packets, so they show the
  /// native pose of the current frame.
  /// </summary>
  void maybe_enslave_cars_to_carpacket_locations() {

    // Cars without a physics object, and all cars in playback mode,
    // follow the car packet locations.

    bool playback = m_replay.IsPlaybackMode();

    // In playback every car follows its packet, even those with a simulated rigidbody; outside
    // playback only ghost cars do.
    for (int i = 0; i < m_rco.Count; ++i)
      if (playback || !m_rco[i].HasPX()) {

        // Point our physical track to match the hard
        // physics output of the simulation
        var xform = m_rco[i].root_gameobject.transform;
        var lf = m_rco[i].cp.rigidbody_f;

        xform.rotation = lf.q.Convert();
        xform.position = lf.pos.Convert();
      }
  }

  /// <summary>
  /// Both frictions are 0.1 and combine with Maximum, so in a contact the higher friction of the
  /// two materials applies.
  /// </summary>
  static PhysicMaterial make_car_material() {
    PhysicMaterial material = new PhysicMaterial("MyCarPhysicMaterial");
    material.staticFriction = material.dynamicFriction = 0.1f;
    material.frictionCombine = PhysicMaterialCombine.Maximum;
    return material;
  }

  // Destroy all resources we created for the native plugin API
  public void Destroy() {

    // Releases the pause and replay controllers and clears the global; GetGlobal asserts after
    // this.
    m_pause.Destroy();
    m_replay.Destroy();
    g_global = null;
  }

  /// <summary>
  /// Returns the folder's child ("phys" or "car"), not the folder itself.
  /// </summary>
  public GameObject GetCarGameObject(int car_idx) {
    return m_rco[car_idx].root_gameobject;
  }

  /// <summary>
  /// Both kinds of car set rb, so the assert covers only indices filled by a finished creation.
  /// </summary>
  public Rigidbody GetRigidBody(int car_idx) {
    DORNEMEXDebug.Assert(m_rco[car_idx].rb != null);
    return m_rco[car_idx].rb;
  }

  public PhysType.LCarPacket GetCarPacket(int car_idx) {
    return m_rco[car_idx].cp;
  }

  /// <summary>
  /// Reads the place from the last packet fetched in Update.
  /// </summary>
  public int GetCarPlace(int car_idx) {
    return m_rco[car_idx].cp.place;
  }

  public float GetWheelAV(int car_idx, int wheel_idx) {
    return m_rco[car_idx].wa.GetWheelAV(wheel_idx);
  }

  /// <summary>
  /// Counts as operating when throttle is at least 0.5 or steering magnitude exceeds 0.2; for
  /// example throttle 0.1 with steering -0.3 returns true.
  /// </summary>
  public bool IsCarOperatingControls(int car_idx) {
    var cp = m_rco[car_idx].cp;
    return cp.throttle >= 0.5f || DORNEMEXMath.Abs(cp.steering) > 0.2f;
  }

  /// <summary>
  /// Any one test is enough: throttle at least 0.5, absolute speed at least 2.2222223, current lap
  /// at least 2, or a race mode other than RM_RACE; a car stopped on lap 1 of a race with low
  /// throttle is not engaged.
  /// </summary>
  public bool IsCarEngaged(int car_idx) {
    var cp = m_rco[car_idx].cp;
    // Give the throttle a chance to spin up
    if (cp.throttle >= 0.5f)
      return true;

    if (DORNEMEXMath.Abs(cp.speed) >= 2.2222223f)
      return true;

    if (cp.cur_lap >= 2)
      return true;

    if (PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_RACE)
      return true;

    return false;
  }

  /// <summary>
  /// Reads the native DRIVING_BACKWARDS flag straight from the current packet.
  /// </summary>
  public bool ShouldPlayerDisconnectForDrivingBackwards(int car_idx) {
    return (m_rco[car_idx].cp.status_flags & (uint) PhysType.LCarPacket.STATUS_FLAG.DRIVING_BACKWARDS) != 0;
  }

  public GameObject GetRootRuntimeTree() {
    DORNEMEXDebug.Assert(m_root_runtime_tree != null);
    return m_root_runtime_tree;
  }

  /// <summary>
  /// Called from PxObject.SetFrame so that events queued before a teleport are not reported for the
  /// car's new pose; removes every entry whose user matches.
  /// </summary>
  public void RemovePendingNotificationsForRigidbody(System.IntPtr user) {
    // erase remove idiom
    m_contact_q.RemoveAll(o => o.user == user);
    m_trigger_q.RemoveAll(o => o.user == user);
  }

  /// <summary>
  /// Called from PxObject contact callbacks; entries wait until the next flush in do_fixed_update.
  /// </summary>
  public void QueueCollision(CachedContactNotification c) {
    m_contact_q.Add(c);
  }

  public void QueueTrigger(CachedTriggerNotification c) {
    m_trigger_q.Add(c);
  }

  // Boot the engine. Clear all packets queued from the last
  // session
  public void NotifyAwake(DORNEMEXGameMaster gm, ICarGraphicalObjectCreator cargoc) {
    m_gm = gm;
    m_cargoc = cargoc;

    m_created_car_count = 0;
    // Initial capacities of 64 cars and 128 queued events only presize the lists; more entries
    // still fit.
    m_rco = new List<RuntimeCarObjects>(64);

    m_contact_q = new List<CachedContactNotification>(128);
    m_trigger_q = new List<CachedTriggerNotification>(128);

    // Boot our runtime folder
    m_root_runtime_tree = new GameObject("PxRuntime");
    // The runtime root goes under "TrackSupport" when that object exists and stays at scene root
    // when it does not.
    GameObject track_support = GameObject.Find ("TrackSupport");
    if(track_support) {
      m_root_runtime_tree.transform.SetParent (track_support.transform);
    }

    // Flush car packets
    m_gm.RestartNewRaceModeEvent += notify_restart_new_race_mode;

    m_replay.NotifyAwake();
  }

  /// <summary>
  /// Closes the tick opened in do_fixed_update: outside playback it sends rigidbody state to the
  /// client and, when unpaused, ends the native tick and passes its replay frame count to the
  /// replay controller. It then marks the tick finished by matching the two counters.
  /// </summary>
  void finish_dornemex_physics_tick() {

    if (!m_replay.IsPlaybackMode()) {
      update_px_object_state();
      if (!m_pause.IsPaused()) {

        // Replay system may be recording
        int replay_frames = PhysDLL.PhysTaskPXSectionA_EndTick();
        m_replay.NotifyFixedUpdate(m_pause, replay_frames);
      }
    }

    m_um_update_id = m_um_fixed_id;
  }

  // Whichever of Update and FixedUpdate runs first after a physics
  // update finishes the pending physics tick.
  int m_um_update_id; // UpdateManager (Update)
  /// <summary>
  /// The counters differ only while a tick is open; for example after a FixedUpdate they are fixed
  /// 1 and update 0, and the next call of either kind finishes the tick and sets update to 1.
  /// </summary>
  int m_um_fixed_id; // UpdateManager (FixedUpdate)

  /// <summary>
  /// A second FixedUpdate without an Update between them sees unequal counters and first closes the
  /// previous tick before stepping again.
  /// </summary>
  void do_fixed_update() {

    if (m_um_update_id != m_um_fixed_id) {
      finish_dornemex_physics_tick();
    }

    // The native step and pause refresh run every fixed step, including in playback and while
    // paused.
    PhysDLL.LMPhysicsUpdate();
    m_pause.UpdatePauseStatus();

    if (!m_replay.IsPlaybackMode()) {
      if (!m_pause.IsPaused()) {
        // The tick begins here and stays open until finish_dornemex_physics_tick ends it on the
        // next Update or FixedUpdate.
        PhysDLL.PhysTaskPXSectionA_BeginTick();
        // Contacts queued by Unity's previous physics step are delivered inside the newly opened
        // tick.
        flush_collision_events();
      }
    }
    else {
      // In playback the native library steps the replay instead, and no tick is opened.
      int replay_frames = PhysDLL.PhysTaskPXUpdateReplay();
      m_replay.NotifyFixedUpdate(m_pause, replay_frames);
    }

    // Incrementing last leaves the counters unequal, so the next Update or FixedUpdate finishes
    // this tick.
    m_um_fixed_id++;
  }

  void do_update() {

    // The tick is closed before reading packets so that Update sees state from the finished native
    // step.
    if (m_um_fixed_id != m_um_update_id) {
      finish_dornemex_physics_tick();
    }
      
    // Packets are read before cars are moved and before sounds and wheels use them, all in this
    // frame.
    grab_car_packets();
    maybe_enslave_cars_to_carpacket_locations();

    if (!m_pause.IsPaused()) {
      update_sounds();
    }
    if (m_replay.IsPlaybackMode()) {
      m_replay.NotifyUpdate(m_pause);
    }
    update_wheel_positions_and_efx();
  }

  /// <summary>
  /// Entry point from the game master each fixed step; ignored until Enable.
  /// </summary>
  public void NotifyFixedUpdate() {

    // If we have added a GM notification in an incorrect order, this call
    // happens before we are ready for it
    if (!m_enabled) {
      return;
    }
    
    do_fixed_update();
  }

  /// <summary>
  /// Entry point from the game master each frame; ignored until Enable.
  /// </summary>
  public void NotifyUpdate() {

    // If we have added a GM notification in an incorrect order, this call
    // happens before we are ready for it
    if (!m_enabled) {
      return;
    }
    do_update();
  }

  /// <summary>
  /// Listeners can be added only for cars already created; the delegate runs on every packet read.
  /// </summary>
  public void AddNewCarPacketNotification(int idx, NewCarPacketNotification_f f) {
    DORNEMEXDebug.Assert(idx < m_rco.Count);
    m_rco[idx].new_packet_notify_event += f;
  }

  static DORNEMEXPhysXProvider g_global;
  /// <summary>
  /// Returns the instance from the most recent constructor; asserts if none exists or Destroy has
  /// run.
  /// </summary>
  public static DORNEMEXPhysXProvider GetGlobal() {
    DORNEMEXDebug.Assert(g_global != null);
    return g_global;
  }

  // Receives the forces applied to a car, for display
  // in a diagnostic dashboard during OnGUI.
  interface IPhysXObserver {
    void NotifyForce(Vector3 local_force, Vector3 local_pt);
    void NotifyTick();
  }

  class DORNEMEXPhysicsDiagnostic : MonoBehaviour, IPhysXObserver {
    /// <summary>
    /// Draws one 20-pixel row per queued force of magnitude 100 or more: position codes from the
    /// local point, then each force axis beyond 50 labelled and scaled. For example an x force of
    /// -200 prints "LEFT:-44.9LBS".
    /// </summary>
    void do_onGUI() {

      float y = 20;

      var sb = new System.Text.StringBuilder();

      for (int i = 0; i < m_display_forces.Count; ++i) {

        var r = new Rect(20, y, 800, 20);
        var a = m_display_forces[i];

         // Display to seat(left,center,right), dir(rear,center,front)
        float mag = a.f.magnitude;
        // Small forces are skipped, so rows are packed with no gaps.
        if (mag < 100f) {
          continue;
        }

        string dir_s;
        // Local z below -0.5 is rear, below 0.5 centre, otherwise front; local x uses a 0.2 band
        // for left, centre and right.
        if (a.l.z < -0.5f)
          dir_s = "R";
        else if (a.l.z < 0.5f)
          dir_s = "C";
        else
          dir_s = "F";

        string loc_s;
        if (a.l.x < -0.2f)
          loc_s = "L";
        else if (a.l.x < 0.2f)
          loc_s = "C";
        else
          loc_s = "R";

        string xs = null;
        if (a.f.x < -50)
          xs = "LEFT";
        else if (a.f.x > 50)
          xs = "RIGHT";
          
        string ys = null;
        if (a.f.y < -50)
          ys = "DOWN";
        else if (a.f.y > 50)
          ys = "UP";

        string zs = null;
        if (a.f.z < -50)
          zs = "DRAG";
        else if (a.f.z > 50)
          zs = "BOOST";

        // The builder is reused across rows, so it is emptied first.
        sb.Length = 0;
        sb.AppendFormat("LOC: {0}{1} DIR: ", loc_s, dir_s);
        if (xs != null)
          sb.AppendFormat("{0}:{1:F1}LBS ", xs, a.f.x * 0.2247191f);
        if (ys != null)
          sb.AppendFormat("{0}:{1:F1}LBS ", ys, a.f.y * 0.2247191f);
        if (zs != null)
          sb.AppendFormat("{0}:{1:F1}LBS ", zs, a.f.z * 0.2247191f);

        GUI.Label(r, sb.ToString());
        y += 20;
      }
    }

    private struct AppliedForce {
      public Vector3 f;
      public Vector3 l;
    }

    /// <summary>
    /// Forces gathered during the current tick; NotifyTick swaps them in for display.
    /// </summary>
    List<AppliedForce> m_queued_forces;
    List<AppliedForce> m_display_forces;

    /// <summary>
    /// Called once per ApplyForce on the observed car.
    /// </summary>
    void IPhysXObserver.NotifyForce(Vector3 local_force, Vector3 local_pt) {
      AppliedForce a;
      a.f = local_force;
      a.l = local_pt;
      m_queued_forces.Add(a);
    }

    /// <summary>
    /// Swaps the two lists so the tick just finished is displayed, then empties the new collecting
    /// list; while paused the displayed set is kept.
    /// </summary>
    void IPhysXObserver.NotifyTick() {
      if (m_pause.IsPaused())
        return;
      // swap the queues & flush the display
      var tmp = m_queued_forces;
      m_queued_forces = m_display_forces;
      m_display_forces = tmp;
      m_queued_forces.Clear();
    }

    void Awake() {
      // Drawing hooks into the race message relayer's OnGUI event rather than this component's own
      // OnGUI.
      var rmr = DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance;
      rmr.e_OnGUI += do_onGUI;

      m_queued_forces = new List<AppliedForce>(32);
      m_display_forces = new List<AppliedForce>(32);
    }

  private DORNEMEXPauseController m_pause;

  /// <summary>
  /// Must be set before the first NotifyTick, which reads it.
  /// </summary>
  public void SetPauseHandler(DORNEMEXPauseController p) {
    m_pause = p;
  }
}

  // Point-of-interface with C# Physics engine
  class PxObject :
    MonoBehaviour,
    NHostData.IPhysXObject {

    /// <summary>
    /// Bit values the client passes to SetCollisionEnabled.
    /// </summary>
    [Flags] enum CollisionMask {
      SCM_WALL     = 0x01,
      SCM_TERRAIN  = 0x02,
      SCM_CAR      = 0x04,
    };

    /////////////// IMPLEMENTED!
    void NHostData.IPhysXObject.SetFrame(PhysType.LFrame f) {
      // Teleports the rigidbody and drops queued events for this car so that contacts from the old
      // pose are not delivered.
      m_rb.rotation = f.q.Convert();
      m_rb.position = f.pos.Convert();
      m_px.RemovePendingNotificationsForRigidbody(m_user);
    }
    void NHostData.IPhysXObject.SetVelocity(CalmeNo.Point3D v) {
      m_rb.velocity = v.Convert();
    }
    void NHostData.IPhysXObject.SetAV(CalmeNo.Point3D av) {
      m_rb.angularVelocity = av.Convert();
    }

    void NHostData.IPhysXObject.SetMass(float mass) {
      m_rb.mass = mass;
    }

    void NHostData.IPhysXObject.SetCollisionEnabled(uint mask) {
      // Unknown bits are cleared first; then each allowed mix names a layer, for example 0x05
      // (wall and car) gives "Car-NoT". A mix without the wall bit, such as 0x02, asserts and
      // falls back to "Default".
      mask &= (uint) (CollisionMask.SCM_WALL|CollisionMask.SCM_TERRAIN|CollisionMask.SCM_CAR);

      string layer_name = null;
      switch (mask)
      {
      case (uint) (CollisionMask.SCM_WALL|CollisionMask.SCM_TERRAIN|CollisionMask.SCM_CAR):
        layer_name = "Car";
        break;
      case (uint) (CollisionMask.SCM_WALL|CollisionMask.SCM_TERRAIN):
        layer_name = "Car-NoC";
        break;
      case (uint) (CollisionMask.SCM_WALL|CollisionMask.SCM_CAR):
        layer_name = "Car-NoT";
        break;
      case (uint) (CollisionMask.SCM_WALL):
        layer_name = "Car-NoCNoT";
        break;
      default:
        DORNEMEXDebug.Assert(false);
        layer_name = "Default";
        break;
      }
      // Only the mesh collider's layer changes; the wall spheres keep their own layer.
      m_collider_object.layer = LayerMask.NameToLayer(layer_name);
    }

    void NHostData.IPhysXObject.ApplyForce(CalmeNo.Point3D force, CalmeNo.Point3D world_pos) {
      Vector3 world_f = force.Convert();
      Vector3 world_pt = world_pos.Convert();
      m_rb.AddForceAtPosition(world_f, world_pt);
      if (m_observer != null) {
        // The observer gets the force and point in the car's local frame, which the dashboard uses
        // to classify direction.
        Vector3 local_f = m_rb.transform.InverseTransformVector(world_f);
        Vector3 local_pt = m_rb.transform.InverseTransformPoint(world_pt);
        m_observer.NotifyForce(local_f, local_pt);
      }
    }
    void NHostData.IPhysXObject.ApplyImpulse(CalmeNo.Point3D impulse, CalmeNo.Point3D world_pos) {
      m_rb.AddForceAtPosition(impulse.Convert(), world_pos.Convert(), ForceMode.Impulse);
    }
    void NHostData.IPhysXObject.ApplyTorque(CalmeNo.Point3D torque) {
      m_rb.AddTorque(torque.Convert());
    }
    ///////////////

    Rigidbody m_rb;

    // Car's collision mesh object; its layer selects what it collides with
    GameObject m_collider_object;

    // Parent of the wall sphere colliders
    GameObject m_wall_sphere_parent;

    GameObject m_gfx;
    DORNEMEXPhysXProvider m_px;
    System.IntPtr m_user;
    IPhysXObserver m_observer;

    DORNEMEX.CarManager.CarInstance m_car_instance;

    /// <summary>
    /// Caches the prefab's rigidbody and caps the speed at 2 that Unity uses to push overlapping
    /// colliders apart.
    /// </summary>
    void Awake() {
      m_rb = GetComponent<Rigidbody>();
      m_rb.maxDepenetrationVelocity = 2;

      DORNEMEXDebug.Assert(m_rb != null);
    }

    void Start() {
      // SetGFX must have been called before Start; CreateCar does so in the same call that adds
      // this component.
      m_car_instance = m_gfx.GetComponent<DORNEMEX.CarManager.CarInstance>();
    }

    public void SetObserver(IPhysXObserver o) {
      m_observer = o;
    }

    static System.IntPtr get_user_from_object(GameObject g) {
      var px = g.GetComponent<PxObject>();
      // Non-car objects give IntPtr.Zero, which queue_collision reports as a wall.
      return (px == null) ? System.IntPtr.Zero : px.GetUser();
    }

    static int get_surface_type_from_trigger(Collider c) {
      // Triggers report their surface type; those without one report NONE.
      var mt = c.gameObject.GetComponent<DORNEMEXSurfaceType>();
      // Colliders without a DORNEMEXSurfaceType report NONE, and OnTriggerEnter then ignores them.
      return (mt == null) ? (int) PhysType.SurfaceType.NONE : (int) mt.GetSurfaceType();
    }

    void queue_collision(Collision c) {

      // Collisions with no contact points queue nothing.
      if (c.contacts.Length == 0) {
        return;
      }

      var other = get_user_from_object(c.gameObject);

      // apportion the total impulse evenly between the contact points, flipping it
      // to agree with each contact normal
      float magic = 1f / (float) c.contacts.Length;
      Vector3 cum_imp = c.impulse * magic;
      for (int i = 0; i < c.contacts.Length; ++i) {
        var cp = c.contacts[i];

        if (Vector3.Dot(cp.normal, cum_imp) < 0) {
          cum_imp = -cum_imp;
        }

        // Any other car with a PxObject marks the contact CAR and passes that car's handle;
        // everything else is a WALL with handle zero.
        var som = new CachedContactNotification() {
          user = m_user,
          impulse = new CalmeNo.Point3D(cum_imp),
          position = new CalmeNo.Point3D(cp.point),
          surface_type = (other != System.IntPtr.Zero) ? (int) PhysType.SurfaceType.CAR : (int) PhysType.SurfaceType.WALL,
          other = other
        };
        m_px.QueueCollision(som);
      }
    }

    /// <summary>
    /// Entry and each persisting frame of contact queue notifications alike, so resting contacts
    /// repeat every physics step.
    /// </summary>
    void OnCollisionEnter(Collision c) {
      queue_collision(c);
    }

    void OnCollisionStay(Collision c) {
      queue_collision(c);
    }

    void OnTriggerEnter(Collider c) {
      var surface_type = get_surface_type_from_trigger(c);
      if (surface_type == (int) PhysType.SurfaceType.NONE) {
        return;
      }

      var cti = new CachedTriggerNotification() {
        user = m_user,
        surface_type = surface_type,
      };
      m_px.QueueTrigger(cti);
    }

    /// <summary>
    /// Colliders sit 0.18 below the model offset and the shell exactly at it; for example offset
    /// (0, 0.5, 0.1) puts the colliders at (0, 0.32, 0.1). When called from CreateCar, Start has
    /// not run, so m_car_instance is still null there.
    /// </summary>
    public void SetModelOffset(CalmeNo.Point3D raw_model_offset) {

      var bottom_offset = new Vector3(0, -0.18f, 0);
      var lf_model_offset = raw_model_offset.Convert();

      // Set wall collider to match car center
      m_collider_object.transform.localPosition = lf_model_offset + bottom_offset;
      m_wall_sphere_parent.transform.localPosition = lf_model_offset + bottom_offset;

      m_gfx.transform.localPosition = lf_model_offset;

      if (m_car_instance != null) {
        m_car_instance.UpdateModelOffset(lf_model_offset);
      }
    }

    public void SetGFX(GameObject g) {
      m_gfx = g;
    }

    public void SetWallSphereParent(GameObject g) {
      m_wall_sphere_parent = g;
    }

    public void SetColliderObject(GameObject g) {
      m_collider_object = g;
    }

    public void SetUser(System.IntPtr u) {
      m_user = u;
    }
    private System.IntPtr GetUser() {
      return m_user;
    }

    public void SetPX(DORNEMEXPhysXProvider p) {
      m_px = p;
    }

    // Grab the rigidbody state and send it to the physics engine
    // as an LFrame { quat, vec3 } plus velocities
    public void UpdatePXObject(NHostData.IPhysXClient c) {

      PhysType.LFrame lf = new PhysType.LFrame();
      lf.pos = new CalmeNo.Point3D(m_rb.position);
      lf.q = new CalmeNo.Quat(m_rb.rotation);

      c.UpdatePXObject(
          m_user,
          lf,
          new CalmeNo.Point3D(m_rb.velocity),
          new CalmeNo.Point3D(m_rb.angularVelocity)
          );

      DORNEMEXDebug.Assert(m_rb.centerOfMass.sqrMagnitude < 0.00000001f);
      DORNEMEXDebug.Assert(m_rb.angularDrag < 0.000001f);
      DORNEMEXDebug.Assert(m_rb.drag < 0.000001f);

      if (m_observer != null) {
        m_observer.NotifyTick();
      }
    }

    public Rigidbody GetRigidBody() {
      return m_rb;
    }
  }

  // Class wrapper for a defined number of wheels
  class WheelArray {

    const int WHEEL_CNT = 4;


    public GameObject[] m_wheel_root;
    public GameObject[] m_wheel_gfx;

    DORNEMEXSkidController[] m_road_skid_cont;
    DORNEMEXSkidController[] m_grass_skid_cont;
    DORNEMEXSkidController[] m_dirt_skid_cont;

    DORNEMEXGrassThrowerClient[] m_grass_cont;
    Transform[] m_wheel_trans;

    private bool m_is_ai;

    private DORNEMEXWheelDrawer m_wd;
    private DORNEMEXWheelDrawer.IGfxWheel[] m_igw;
    private PhysType.LWheelPacket[] m_wp;

    public WheelArray(Transform parent_xform, int car_idx, ICarGraphicalObjectCreator goc) {

      // When the wheel drawer singleton exists, wheels are drawn through it and m_wheel_gfx stays
      // empty; otherwise each wheel gets its own mesh object.
      bool wd_and_goc_not_nullity = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXWheelDrawer, DORNEMEXWheelDrawer>.isInstantiated;

      m_wheel_root = new GameObject[WHEEL_CNT];
      m_wheel_gfx = new GameObject[WHEEL_CNT];

      m_road_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];
      m_grass_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];
      m_dirt_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];

      m_grass_cont = new DORNEMEXGrassThrowerClient[WHEEL_CNT];
      m_wheel_trans = new Transform[WHEEL_CNT];

      // AI cars get random extra dirt effects in GenerateSmoke and GenerateDirt.
      m_is_ai = CarList.GetGlobal()[car_idx].car_type == PhysType.CarType.AI_CAR;

      if (wd_and_goc_not_nullity) {
        m_igw = new DORNEMEXWheelDrawer.IGfxWheel[WHEEL_CNT];
        m_wd = DORNEMEXWheelDrawer.Instance;
      }

      m_wp = new PhysType.LWheelPacket[WHEEL_CNT];

      for (int i = 0; i < WHEEL_CNT; ++i) {

        // Each root comes from the warehouse prefab, which must contain children named RoadSkid,
        // GrassSkid and DirtSkid, or the Find calls below return null and GetComponent throws.
        m_wheel_root[i] = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateWheelRoot();
        m_wheel_root[i].name = "Wheel" + i;
        set_ident_xform(m_wheel_root[i]);
        m_wheel_root[i].transform.parent = parent_xform;

        // Drawer wheels start at the root's pose with zero speed until the first
        // UpdateWheelPacket.
        if (wd_and_goc_not_nullity) {
          m_igw[i] = m_wd.AddWheel(goc.GetWheelGraphics(car_idx), car_idx);
          m_igw[i].SetPos(m_wheel_root[i].transform.position);
          m_igw[i].SetRot(m_wheel_root[i].transform.rotation);
          m_igw[i].SetSpeed(0);
        }
        else {
          m_wheel_gfx[i] = goc.MakeCarWheel();
          set_ident_xform(m_wheel_gfx[i]);
          m_wheel_gfx[i].transform.parent = m_wheel_root[i].transform;
        }

        // Allow all the wheels to call their respective material effect controllers
        m_road_skid_cont[i] = m_wheel_root[i].transform.Find("RoadSkid").GetComponent<DORNEMEXSkidController>();
        m_grass_skid_cont[i] = m_wheel_root[i].transform.Find("GrassSkid").GetComponent<DORNEMEXSkidController>();
        m_dirt_skid_cont[i] = m_wheel_root[i].transform.Find("DirtSkid").GetComponent<DORNEMEXSkidController>();
        m_grass_cont[i] = m_wheel_root[i].GetComponent<DORNEMEXGrassThrowerClient>();
        m_wheel_trans[i] = m_wheel_root[i].transform;
      }
    }

    Transform get_tire_xform(int idx) {
      return m_wheel_trans[idx];
    }

    // Point under the tire, found along the car's local down direction
    Vector3 get_tire_contact_point(int idx, float y_adj, Vector3 car_up_vector) {
      var t = get_tire_xform(idx);
      // Moves along the car's up axis by y_adj minus 0.3556: y_adj 0.5 gives 0.1444 above the
      // wheel centre, 0 gives 0.3556 below it, and 0.0254 gives 0.3302 below it.
      var under_tire = t.position + car_up_vector * (y_adj - 0.3556f);
      return under_tire;
    }

    static void set_ident_xform(GameObject o) {
      o.transform.localPosition = Vector3.zero;
      o.transform.localRotation = Quaternion.identity;
    }

    // Helper
    public void GenerateSmoke(DORNEMEXTireSmokeController tg, Rigidbody car_rb, Vector3 car_basis_y, Vector3 car_basis_z, int car_idx) {

      // Random.Range with integers excludes 10, so an AI car gets the forced-cloud case on 3 of 10
      // calls; the choice covers all four wheels of that call.
      bool ai = m_is_ai && UnityEngine.Random.Range(0, 10) < 3;

      for (int i = 0; i < 4; ++i) {

        // On dirt, clouds need skid above 0.3 or the AI case, and then appear on 40 percent of
        // checks per wheel.
        if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT) {
          if (m_wp[i].skid_amount > DIRT_SHOULD_GENERATE_CLOUDS_SKID_AMT || ai) {
            if (UnityEngine.Random.Range(0f, 1f) < 0.4f) {
              tg.MakeTireDirtTrackCloud(get_tire_contact_point(i, 0.5f, car_basis_y), car_rb.velocity, car_idx, i, m_wp[i].speed, car_basis_z);
            }
          }
        } else {
          // Off dirt, the DIRT wheel flag gives tire smoke and takes priority over grass; grass
          // alone gives a grass dirt cloud; neither gives nothing.
          bool on_tire = ((m_wp[i].wheel_flags & (uint) PhysType.LWheelPacket.WHEEL_FLAG.DIRT)) != 0;
          bool on_grass = m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS;
          if (!on_tire && !on_grass)
            continue;

          if (on_tire)
            tg.MakeTireSmoke(get_tire_contact_point(i, 0.5f, car_basis_y), car_rb.velocity, car_idx, i);
          else
            tg.MakeTireGrassDirtCloud(get_tire_contact_point(i, 0.5f, car_basis_y), car_rb.velocity, car_idx, i, m_wp[i].speed, car_basis_z);
        }
      }
    }

    // Helper
    public void GenerateDirt(Vector3 car_basis_y, Vector3 forward, Vector3 velocity) {
      // Only the rear wheels, indices 2 and 3, throw dirt; skid above 0.2, or the 4-in-10 AI case,
      // then passes a 60 percent roll.
      bool ai = m_is_ai && UnityEngine.Random.Range(0, 10) < 4;
      for (int i = 2; i < 4; ++i) {

        if (m_wp[i].surface != PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
          continue;

        if (m_wp[i].skid_amount <= THROW_DIRT_SKID_AMT && !ai)
          continue;

        if (UnityEngine.Random.Range(0f, 1f) < 0.6f)
          m_grass_cont[i].ThrowDirt(get_tire_contact_point(i, 0.0f, car_basis_y), forward, m_wp[i].speed, velocity);
      }
    }

    /// <summary>
    /// Rear wheels on penalty grass throw grass every frame with no skid or random test.
    /// </summary>
    public void GenerateGrass(Vector3 car_basis_y, Vector3 forward, Vector3 velocity) {
      for (int i = 2; i < 4; ++i) {

        if (m_wp[i].surface != PhysType.SurfaceType.TERRAIN_PENALTY_GRASS)
          continue;

        m_grass_cont[i].ThrowGrass(get_tire_contact_point(i, 0.0f, car_basis_y), forward, m_wp[i].speed, velocity);
      }
    }

    // Helper
    public void GenerateSkid(Vector3 car_basis_y) {
      // Dirt uses its own controller and a 0.25 skid threshold; other surfaces use the native
      // SKIDDING flag for road marks. A missing controller skips that wheel.
      for (int i = 0; i < 4; ++i) {

        if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT) {
          var dirtskid = m_dirt_skid_cont[i];
          if (dirtskid == null) {
            continue;
          }
          bool skid = m_wp[i].skid_amount > DIRT_SHOULD_SKID_AMT;
          Vector3 p = get_tire_contact_point(i, 0.0254f, car_basis_y);
          dirtskid.UpdateSkid(skid, m_wp[i].skid_amount, p, car_basis_y);
        }
        else {
          var roadskid = m_road_skid_cont[i];
          var grassskid = m_grass_skid_cont[i];

          if (roadskid == null || grassskid == null) {
            continue;
          }
          bool skid = (m_wp[i].wheel_flags & (uint) PhysType.LWheelPacket.WHEEL_FLAG.SKIDDING) != 0;

          float speed = m_wp[i].speed;

          // Grass marks only for the rear wheels, and only at
          // a reasonable speed
          bool nera = (i >= 2);
          // Speed above 75 or below -22 counts; for example 40 gives no grass mark even on grass.
          bool reasonable_speed = speed > 75.0f || speed < -22f;
          bool grass_skidning = nera && m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS && reasonable_speed;

          Vector3 p = get_tire_contact_point(i, 0.0254f, car_basis_y);
          roadskid.UpdateSkid(skid, m_wp[i].skid_amount, p, car_basis_y);
          grassskid.UpdateSkid(grass_skidning, m_wp[i].skid_amount, p, car_basis_y);
        }
      }
    }

    // Called when the system physics output is done. Puts the tires
    // at their simulated positions
    public void UpdateWheelPacket(int idx, ref PhysType.LWheelPacket wp, float alpha) {

      // Stores the packet first, so effect generators called later in the frame read this wheel's
      // newest data.
      m_wp[idx] = wp;

      var wheel_transform = get_tire_xform(idx);

      var pos = wp.f.pos.Convert();
      wheel_transform.position = pos;
      wheel_transform.rotation = wp.f.q.Convert();

      if (m_igw != null) {
        m_igw[idx].SetSpeed(wp.speed);
        m_igw[idx].SetPos(pos);
        m_igw[idx].SetRot(wheel_transform.rotation);

        // Allow the renderer to toggle dithering transparency
        // while being warped
        bool transparent = alpha != 1.0f;
        m_igw[idx].SetTransparent(transparent);
      }
    }

    /// <summary>
    /// Returns the packet's wheel speed field as last stored by UpdateWheelPacket.
    /// </summary>
    public float GetWheelAV(int wheel_idx) {
      return m_wp[wheel_idx].speed;
    }
      
    public float GetWheelCompression(int wheel_idx, Transform car_rb_xform) {
      // Signed distance of the wheel from the body origin along the body's up axis; a wheel 0.3
      // below the origin returns -0.3.
      return Vector3.Dot(car_rb_xform.up, get_tire_xform(wheel_idx).position - car_rb_xform.position);
    }
  }
}
