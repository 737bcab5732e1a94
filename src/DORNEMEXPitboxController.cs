using System.Collections.Generic;

using DORNEMEX.Pitboxes;
using DORNEMEX.Types;
using Overlay;
using PitAnim;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.TrackSupport;
using DORNEMEX.Globals;
using IPitStallProvider = NHostData.IPitStallProvider;

/// <summary>
/// Controls the appearance and updating of pitboxes in front of the player's car.
/// </summary>
public class DORNEMEXPitboxController : MonoSingleton<DORNEMEXPitboxController> {
	private const string WALL_MAT_NAME = "PIT_WALL_BANNER_PRIMARY";
	/// <summary>
	/// The pitbox is placed 3.25 to 3.5 m from the wall hit point against the banner's right axis;
	/// the random part adds up to 0.25 m.
	/// </summary>
	private const float OFFSET_FROM_WALL = -3.25f;
	private const float MAX_ROTATIONAL_NOISE = 2.0f;
	private const float MAX_OFFSET_NOISE = 0.25f;

	private GameObject[] m_anim_attach;
	private Vector3[] m_pit_stalls;

	private PitAnimController[] m_anim_controllers;

	private IPitboxGraphicalObjectCreator m_goc;
	private IPitStallProvider m_psp;

	private DORNEMEXPitboxDrawer m_drawer = new DORNEMEXPitboxDrawer();

	public void Init( IPitboxGraphicalObjectCreator goc, IPitStallProvider psp ) {
		m_goc = goc;
		m_psp = psp;
	}

	/// <summary>
	/// Indexed by player index; valid only after Start has filled m_anim_controllers.
	/// </summary>
	public static bool IsPlayingTasksAnimation( int player_idx ) {
		var controller = Instance.m_anim_controllers[ player_idx ];
		if ( controller == null ) { return false; }

		return controller.IsPlayingTasksAnimation();
	}

	// Use this for initialization

	void Start() {
		// Outside the game project there is no relay, so no pitboxes or update hook are set up.
		if ( !AppManager.AppRunModeIsGameProject() ) { return; }

		DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += do_update;

		// Find pitstalls
		var car_list = CarList.GetGlobal();
		var pit_stalls = DORNEMEXUtil.FindObjectComponent<DORNEMEXPitStalls>( "PitStalls", DORNEMEXUtil.FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS );
		var stall_list = pit_stalls.GetSortedPitStallList();

		List<GameObject> anim_list = new List<GameObject>();
		List<Vector3> stall_pos_list = new List<Vector3>();

		for ( int idx = 0; idx < car_list.Count(); ++idx ) {
			if ( car_list[ idx ].car_type == PhysType.CarType.PACE_CAR ) { continue; }

			// m_psp must be set through Init before Start runs.
			int stall_map = m_psp.GetStallForCar( idx );
			DORNEMEXPitStalls.PitStall stall = stall_list[ stall_map ];

			GameObject banner = stall.pitwall_banner;
			// A missing banner ends placement for all remaining cars, not just this one.
			if ( banner == null ) { break; }

			var ray_start = banner.transform.position;
			ray_start += banner.transform.right * ( -0.5f );

			ray_start.y += 1f;
			Vector3 ray_dir = Vector3.down;
			Ray ray = new Ray( ray_start, ray_dir );

			RaycastHit hit;
			// The return value is ignored; with no ground within 20 m, hit stays default, and the
			// point and normal are zero.
			Physics.Raycast( ray, out hit, 20.0f );

			float real_ground_level = hit.point.y;

			// Assemble matrix with all the mess
			Vector3 t = hit.point;
			t += ( float ) ( -1 ) * banner.transform.right * ( OFFSET_FROM_WALL - UnityEngine.Random.Range( 0f, MAX_OFFSET_NOISE ) );

			Vector3 r = banner.transform.rotation.eulerAngles;
			r.x = 0f;
			r.z = 0f;

			// Quaternions these days...
			float norm_offset = -90f + UnityEngine.Random.Range( -MAX_ROTATIONAL_NOISE, MAX_ROTATIONAL_NOISE );

			r += new Vector3( 0.0f, norm_offset, 0.0f );

			Quaternion rotate = Quaternion.identity;
			rotate.eulerAngles = r;

			Matrix4x4 m = up_vector_to_matrix( hit.normal, t, rotate );

			m_drawer.AddPitbox( m_goc.GetPitboxGraphics( idx ), m );

			set_pitwall_texture( banner, idx );

			// Add in the pitanimation points for the car belonging to the player.
			if ( DORNEMEXGameMaster.GetGlobal().IsPlayerCar( idx ) ) {
				ITrackInfo track_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
				bool mirrored = track_info.mirrorPitBoxes;

				GameObject anim_attachment = new GameObject();
				anim_attachment.name = "PITANIM_ATTACH";

				anim_attachment.transform.SetParent( banner.transform );
				anim_attachment.transform.localPosition = Vector3.zero;
				anim_attachment.transform.localRotation = Quaternion.identity;

				// Manually rotate to be normal with ground, because when anchoring to the wall
				// slanted walls can cause the animation attach to be canted when it shouldn't be.
				anim_attachment.transform.Rotate( new Vector3( 0f, mirrored ? 0f : -180f, 0f ) );
				// Aligns the attach point's up axis with the ground normal, so a slanted wall does
				// not tilt it.
				anim_attachment.transform.rotation = Quaternion.FromToRotation( anim_attachment.transform.up, hit.normal ) * anim_attachment.transform.rotation;

				// Because the banner itself can also be angled upwards, maintain ground-relative height.
				var height_lock = anim_attachment.transform.position;
				height_lock.y = real_ground_level;

				float dirToTransX = (mirrored ? -1f : 1f);
				// Moves the attach point 3.621 m along its right axis, with the sign flipped when
				// mirrored, so it clears the wall.
				height_lock += dirToTransX * anim_attachment.transform.right * 3.621f;
				anim_attachment.transform.position = height_lock;

				anim_list.Add( anim_attachment );

				// Grab the track location to allow the tire rack to spawn relative to it later.
				stall_pos_list.Add( stall.position );				
			}
		}

		m_anim_attach = anim_list.ToArray();
		m_pit_stalls = stall_pos_list.ToArray();

		m_anim_controllers = new PitAnimController[ m_anim_attach.Length ];
	}

	void LateUpdate() {
		m_drawer.Draw();
	}

	protected override void OnDestroy() {
		if ( DORNEMEXRaceMessageRelayer.IsInstantiated ) {
			DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate -= do_update;
		}

		m_drawer.Clear();

		if ( m_anim_controllers != null ) {
			for ( int idx = 0; idx < m_anim_controllers.Length; ++idx ) {
				if ( m_anim_controllers[ idx ] != null ) {
					m_anim_controllers[ idx ].Terminate();
					m_anim_controllers[ idx ] = null;
				}
			}
		}

		base.OnDestroy();
	}

	// This check isn't super robust to the nuances of the pit cycle changing -
	// that is, pitted state when out of pit stall, but in the pit, is possible
	// with a very narrow window, and if the pit stall closes just then, it will
	// still register as pitted, but do nothing. If the state potentially
	// changes due to DNF or otherwise, that state will also return as true.
	private static bool is_apparently_time_to_start_pit_animation( OverlayFactory.PittingState ps ) {
		return ps == OverlayFactory.PittingState.EnteringPitStall;
	}

	private void do_update() {
		var gm = DORNEMEXGameMaster.GetGlobal();
		// One slot per player; each frame, a new controller is made only when the slot is empty.
		for ( int idx = 0; idx < m_anim_attach.Length; ++idx ) {
			// Clear finished controllers
			if ( m_anim_controllers[ idx ] != null && m_anim_controllers[ idx ].IsFinished() ) {
				m_anim_controllers[ idx ] = null;
			}

			// PitStallPitting may be the state machine that gets this inline. Either way,
			// applying DIE-style finesse would be a good idea, however not feasible
			// in this minimum lvl of invasion.
			if ( m_anim_controllers[ idx ] != null ) { continue; }

			// If time to pit, or continuing to pit (but just reached stall)...
			int car_idx = gm.GetPlayerCar( idx );
			PhysType.LCarStats stats = new PhysType.LCarStats();
			PhysDLL.LMPhysicsGetCarStats( stats, car_idx );
			OverlayFactory.PittingState ps = OverlayFactory.get_pitting_state( stats, car_idx );
			if ( !is_apparently_time_to_start_pit_animation( ps ) ) { continue; }

			int viewport = OverlayHelper.GetDefaultViewportForPlayer( idx );
			// Starts only when the player's viewport is focused on their own car, so spectating
			// does not trigger a stop.
			if ( gm.GetFocusCar( viewport ) != car_idx ) { continue; }

			PitAnimController anim_controller = new PitAnimController();
			anim_controller.Init( idx, m_anim_attach[ idx ], m_pit_stalls[ idx ] );
			m_anim_controllers[ idx ] = anim_controller;
		}
	}

	// This isn't quite it, but there's a bug in there somewhere - nonetheless, you get vertical matrix.
	// HACK(?) Maybe not a hack, as might not be able to guarantee that floor would be the anchor point.
	// HACK 2: Directional x/right vector INTENTIONALLY inverted! ???
	private static Matrix4x4 up_vector_to_matrix( Vector3 up, Vector3 pos, Quaternion rot ) {
		up = up.normalized;
		var wr_right = Vector3.right;

		// Thanks https://forum.unity.com/threads/setting-objects-perpendicular-to-the-ground.26935/
		Vector3 x = Vector3.Cross( wr_right, up ).normalized;
		Vector3 z = Vector3.Cross( up, x ).normalized;

		Matrix4x4 base_matrix;
		base_matrix = new Matrix4x4();
		// Columns are z, up, x in that order, so the x basis sits in the third column as the
		// comment above says.
		base_matrix.SetColumn( 0, z );
		base_matrix.SetColumn( 1, up );
		base_matrix.SetColumn( 2, x );
		base_matrix.SetColumn( 3, new Vector4( pos.x, pos.y, pos.z, 1f ) );

		// Manual rotation allowed.
		Matrix4x4 rot_matrix = Matrix4x4.TRS( Vector3.zero, rot, Vector3.one );

		// The base matrix is on the left, so the rotation applies in the ground-aligned local
		// frame.
		Matrix4x4 m = base_matrix * rot_matrix;

		return m;
	}

	private void set_pitwall_texture( GameObject wall, int car_idx ) {
		if ( wall == null ) { return; }

		// A new swapper component is added on each call; it runs only once per stall here.
		var swapper = wall.AddComponent<DORNEMEX.Utility.TextureSwapper>();
		swapper.SetTexture( WALL_MAT_NAME, m_goc.GetDriverTexture( car_idx ) );
	}
}
