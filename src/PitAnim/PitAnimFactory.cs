/*
 * Loads pit stop animation assets from one asset bundle, then builds animation objects for each
 * player on request. Start reads the track's mirror flag and runs load_assets as a coroutine. That
 * coroutine fills the prefab dictionary, the damage repair prefab, the two mirrored camera
 * controllers and the player list, and sets the ready flag last. Until then m_player_infos is null
 * and the dictionary is incomplete, so callers should wait for IsReady. create_animation picks a
 * prefab from the tire and fuel choice and instantiates it. It applies the player's uniform,
 * mirrors the copy if needed, places a display car and tires on its snap points, and hides its
 * children until PitAnimInstance.Init shows them.
 */
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.Globals;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using NHostData;
using PhysicsObjects;
using System.Collections;
using System.Collections.Generic;
using Overlay;
using PitAnim;
using UnityEngine;

namespace PitAnim {
	public class PitAnimFactory : MonoSingleton<PitAnimFactory> {
		/// <summary>
		/// Number of entries in ANIM_NAMES that load_assets loads; also used as the dictionary's
		/// starting capacity.
		/// </summary>
		private const int ANIMATION_CNT = 8;

		/// <summary>
		/// Each name is a tire prefix plus a fuel suffix, matching the keys create_animation
		/// builds. load_assets adds a league postfix to find the bundle asset but stores the bare
		/// name as the key.
		/// </summary>
		private static readonly string[] ANIM_NAMES = {
			"0Tire_fullFuel",
			"0Tire_splash",
			"2TireR_fullFuel",
			"2TireR_noFuel",
			"2TireR_splash",
			"4Tire_fullFuel",
			"4Tire_noFuel",
			"4Tire_splash"
		};

		private const string BUNDLE_NAME = "pitanim.rab";

		private const string PREFAB_POSTFIX = "_Pitstop_Prefab";
		private const string PREFAB_TRUCK_POSTFIX = "_Pitstop_Truck_Prefab";
		private const string PREFAB_DAMAGE_REPAIR = "DamageRepair_Full_Prefab";

		private const string MIRROR_0T_ANIM_CONTROLLER_NAME = "Cam_PitSeq_Watkins_0T_controller";
		private const string MIRROR_NT_ANIM_CONTROLLER_NAME = "Cam_PitSeq_Watkins_2T_4T_controller";

		/// <summary>
		/// Four old plus four new tire slots; attach_tires maps each index to a TireLocation with
		/// idx % 4.
		/// </summary>
		private const int TIRE_MAX = 8;

		/// <summary>
		/// The fabricate methods index the array of these directly with player_idx rather than
		/// searching for a matching PlayerIdx field.
		/// </summary>
		private struct PlayerInfo {
			public int PlayerIdx;
			public int CarIdx;
			public ICarAppearance Appearance;

			public PlayerInfo(
				int pidx, int cidx, ICarAppearance appearance
			) {
				PlayerIdx = pidx;
				CarIdx = cidx;
				Appearance = appearance;
			}
		}

		private Dictionary<string, GameObject> m_anim_prefabs = new Dictionary<string, GameObject>( ANIMATION_CNT );
		private GameObject m_damage_anim_prefab;
		private PlayerInfo[] m_player_infos;

		private RuntimeAnimatorController m_mirror_0T_anim_controller;
		private RuntimeAnimatorController m_mirror_NT_anim_controller;

		/// <summary>
		/// Set only at the very end of load_assets, after every asset has been fetched.
		/// </summary>
		private bool m_is_ready = false;

		/// <summary>
		/// Copied from the track's mirrorPitBoxes in Start. It drives negative X scaling, the
		/// swapped camera controllers and the tire rotation.
		/// </summary>
		private bool m_mirror = false;

		public PitAnimFactory() { }

		public bool IsReady() { return m_is_ready; }

		/// <summary>
		/// Returns a completely initialized pit animation object types such as tires and fuel.
		/// </summary>
		/// <param name="tires">Tires to be changed.</param>
		/// <param name="fuel">Fuel to be added.</param>
		/// <param name="player_idx">Index of the player in question.</param>
		public GameObject FabricateAnimation( PitTires tires, PitFuel fuel, int player_idx ) {
			return create_animation( tires, fuel, player_idx );
		}

		/// <summary>
		/// Returns an animation for whatever assistance is needed by the tasks system.
		/// </summary>
		/// <param name="player_idx">Index of the player in question.</param>
		public GameObject FabricateRepairAnimation( int player_idx ) {
			PitTasks pit_tasks;
			DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Get( out pit_tasks, player_idx );

			// The repair prefab is spawned at the world origin and needs no tire or fuel choice.
			GameObject anim_obj = GameObject.Instantiate( m_damage_anim_prefab, Vector3.zero, Quaternion.identity ) as GameObject;

			TextureSwapper swapper = anim_obj.AddComponent<TextureSwapper>();
			Texture colors = m_player_infos[ player_idx ].Appearance.uniform;
			// A null uniform leaves the prefab's own crew texture in place.
			if ( colors != null ) {
				swapper.SetTexture( "pitcrew_Body", colors );
			}

			// This component gives the object the IPitAnimInstance interface, but it has no finish
			// callback and no speed control.
			anim_obj.AddComponent<DamageOnlyAnimInstance>();

			// Unlike create_animation, this flips the whole object on X, not child by child, and
			// it swaps no camera controllers.
			if ( m_mirror ) {
				anim_obj.transform.localScale = new Vector3( -1f, 1f, 1f );
			}

			return anim_obj;
		}

		protected override void OnDestroy() {
			m_anim_prefabs.Clear();
			m_anim_prefabs = null;

			m_player_infos = null;

			base.OnDestroy();
		}

		// Start is called before the first frame update
		void Start() {
			ITrackInfo track_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
			m_mirror = track_info.mirrorPitBoxes;

			// Loading runs as a coroutine, so the factory is not yet ready when Start returns.
			StartCoroutine( load_assets() );
		}

		private GameObject create_animation( PitTires tires, PitFuel fuel, int player_idx ) {
			var pinfo = m_player_infos[ player_idx ];

			// No tires and no fuel means no animation, so callers get null for that combination.
			if ( tires == PitTires.PIT_TIRES_NONE && fuel == PitFuel.PIT_FUEL_NONE ) {
				return null;
			}

			// Construct base name for tires.
			string anim_name = null;
			// The prefix matches the start of the ANIM_NAMES keys; a two-tire stop uses the 2TireR
			// set.
			switch ( tires ) {
				case PitTires.PIT_TIRES_FOUR: anim_name = "4Tire_"; break;
				case PitTires.PIT_TIRES_TWO: anim_name = "2TireR_"; break;
				case PitTires.PIT_TIRES_NONE: anim_name = "0Tire_"; break;
			}

			// Construct fuel name if required.
			PhysType.LCarComponentStatus car_status;
			PhysDLL.LMPhysicsGetCarComponentStatus( out car_status, DORNEMEXGameMaster.GetGlobal().GetPlayerCar( player_idx ) );

			// With no fuel requested the suffix stays noFuel, which only the 2TireR and 4Tire
			// prefabs have; 0Tire with no fuel has already returned null.
			string fuel_anim_name = "noFuel";
			if ( fuel != PitFuel.PIT_FUEL_NONE ) {
				// Check fuel ratio against the splash threshold.
				Chassis chassis = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis();
				// The splash suffix is chosen when fuel divided by capacity times 3.79 reaches
				// 0.6, or when the request is SPLASH or HALF_CAN. For example, a capacity of 20
				// gives 75.8, so 50 fuel (0.66) picks splash and 30 fuel (0.40) picks fullFuel.
				float ml_fuel = chassis.fuel_capacity * 3.79f;
				bool should_splash = ( car_status.fuel / ml_fuel ) >= 0.6f || fuel == PitFuel.PIT_FUEL_SPLASH || fuel == PitFuel.PIT_FUEL_HALF_CAN;
				fuel_anim_name = ( should_splash ? "splash" : "fullFuel" );
			}

			anim_name += fuel_anim_name;

			// The indexer throws on a missing key, so this needs load_assets to have filled the
			// dictionary first.
			var requested_anim = m_anim_prefabs[ anim_name ];
			var fab_anim = GameObject.Instantiate( requested_anim, Vector3.zero, Quaternion.identity ) as GameObject;

			// Driver appearance stuff
			TextureSwapper swapper = fab_anim.AddComponent<TextureSwapper>();
			Texture colors = m_player_infos[ player_idx ].Appearance.uniform;
			if ( colors != null ) {
				swapper.SetTexture( "pitcrew_Body", colors );
			}

			if ( m_mirror ) {
				// Camera children get a mirrored controller chosen by tire count, and the other
				// children are flipped on X.
				set_anim_mirrored( fab_anim, tires );
			}

			// Car and tire stuff
			var snap_provider = fab_anim.GetComponent<PitAnimSnapProvider>();
			attach_car_and_tires( pinfo, snap_provider );

			// Deactivate the children; they are reactivated when the instance is initialized.
			for ( int idx = 0; idx < fab_anim.transform.childCount; ++idx ) {
				// Children are hidden so nothing plays or renders until PitAnimInstance.Init
				// activates them again.
				GameObject object_to_reanimate = fab_anim.transform.GetChild( idx ).gameObject;
				object_to_reanimate.SetActive( false );
			}

			PitAnimInstance anim_instance = fab_anim.GetComponent<PitAnimInstance>();

			// GetComponent on the root means the returned object is the instantiated root itself.
			return anim_instance.gameObject;
		}

		private IEnumerator load_assets() {
			// Load in animation prefabs.
			AssetBundleRequest ab_req = null;

			// The same key is pushed here and popped after the last load, so the indicator stays
			// up for the whole load.
			LoadingIndicator.PushLoad( "PitAnimation" );

			yield return AssetBundleManager.LoadBundleAsync( BUNDLE_NAME );
			// Player infos are built only after the bundle load has yielded.
			m_player_infos = get_player_infos();

			ILeagueInfo leagueinfo = LeagueManager.Instance.GetCurrentLeagueInfo();

			for ( int idx = 0; idx < ANIMATION_CNT; ++idx ) {
				// Truck leagues load the truck variants; for example, 4Tire_splash loads
				// 4Tire_splash_Pitstop_Truck_Prefab but is still stored under 4Tire_splash.
				string anim_name = ANIM_NAMES[ idx ] + ( leagueinfo.leagueType == LeagueType.TRUCK ? PREFAB_TRUCK_POSTFIX : PREFAB_POSTFIX );
				ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>( BUNDLE_NAME, anim_name );
				yield return ab_req;

				GameObject anim = ab_req.asset as GameObject;

				// The mixer group is set on the prefab's audio sources, so every copy Instantiate
				// makes carries that routing.
				set_audio_mixer_group( anim );

				m_anim_prefabs.Add( ANIM_NAMES[ idx ], anim );
			}
			// This stores the one pairing that has no prefab under a null value, so the dictionary
			// has a key for every tire and fuel pairing.
			m_anim_prefabs.Add( "0Tire_noFuel", null );

			// Load in the damage repair animation.
			ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>( BUNDLE_NAME, PREFAB_DAMAGE_REPAIR );
			yield return ab_req;

			m_damage_anim_prefab = ab_req.asset as GameObject;

			// Mirrored animators.
			ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>( BUNDLE_NAME, MIRROR_0T_ANIM_CONTROLLER_NAME );
			yield return ab_req;

			m_mirror_0T_anim_controller = ab_req.asset as RuntimeAnimatorController;

			ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>( BUNDLE_NAME, MIRROR_NT_ANIM_CONTROLLER_NAME );
			yield return ab_req;

			m_mirror_NT_anim_controller = ab_req.asset as RuntimeAnimatorController;

			AssetBundleManager.UnloadBundle( BUNDLE_NAME );

			LoadingIndicator.PopLoad( "PitAnimation" );

			m_is_ready = true;
		}

		private void set_audio_mixer_group( GameObject o ) {
			// Includes sources on inactive children are not searched, since the default
			// GetComponentsInChildren skips them.
			var audio_smpls = o.GetComponentsInChildren<AudioSource>();
			for ( int idx = 0; idx < audio_smpls.Length; ++idx ) {
				DORNEMEXAudioMixerManager.AttachToMixerGroup( audio_smpls[ idx ], DORNEMEXAudioMixerManager.MixerGroup.MAIN_EFFECTS );
			}
		}

		/// <summary>
		/// Collects only the player cars and keeps each car's index in the car list, so its physics
		/// car object can be looked up later.
		/// </summary>
		private PlayerInfo[] get_player_infos() {
			List<PlayerInfo> player_infos = new List<PlayerInfo>();
			CarList car_list = CarList.GetGlobal();

			for ( int idx = 0; idx < car_list.Count(); ++idx ) {
				CarEntry ce = car_list[ idx ];
				if ( !ce.IsPlayerCar() ) { continue; }

				PlayerCarEntry pe = ce as PlayerCarEntry;

				ICarAppearance appearance = CarAppearanceManager.GetCarAppearance( ce.passport.appearance_id );
				int pidx = pe.player_idx;

				player_infos.Add( new PlayerInfo( pidx, idx, appearance ) );
			}

			return player_infos.ToArray();
		}

		private void set_anim_mirrored( GameObject anim, PitTires tires ) {
			for ( int idx = 0; idx < anim.transform.childCount; ++idx ) {
				var child = anim.transform.GetChild( idx ).gameObject;

				// HACK - Animators controlling the camera (always referenced as Cam_*) should use
				// a separate animator controller that accounts for the mirroring.
				if ( child.name.StartsWith( "Cam_" ) ) {
					var a = child.GetComponent<Animator>();
					a.runtimeAnimatorController = tires == PitTires.PIT_TIRES_NONE ? m_mirror_0T_anim_controller : m_mirror_NT_anim_controller;
				}
				else {
					child.transform.localScale = new Vector3( -1f, 1f, 1f );
				}
			}
		}

		/// <summary>
		/// Builds a UI copy of the player's car under the car snap and copies blend values from the
		/// live car, then places the tires.
		/// </summary>
		private void attach_car_and_tires( PlayerInfo pinfo, PitAnimSnapProvider snap_pvdr ) {
			var car_xform = snap_pvdr.GetCarSnap();

			// Brew up car appearance
			var appearance = pinfo.Appearance;
			var type = appearance.model;

			var fake_car = CarManager.CreateUICar( type );
			fake_car.SetPaintjob( pinfo.Appearance );
			fake_car.transform.SetParent( car_xform );
			fake_car.transform.localPosition = Vector3.zero;
			fake_car.transform.localRotation = Quaternion.identity;

			// Copy blends
			var rl_car = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject( pinfo.CarIdx );

			CarInstancePlayer player = rl_car.GetComponentInChildren<CarInstancePlayer>();
			var car_blender_o = fake_car.gameObject.GetComponentInChildren<CarBlender>( true );
			var car_blender_p = player.gameObject.GetComponentInChildren<CarBlender>( true );

			// Blends are copied only when both cars have a CarBlender; the true argument also
			// finds one on an inactive object.
			if ( car_blender_p != null && car_blender_o != null ) {
				car_blender_o.CopyBlendsFrom( car_blender_p );
			}

			// Attach tires
			attach_tires( appearance, snap_pvdr, fake_car );
		}

		private void attach_tires( ICarAppearance appearance, PitAnimSnapProvider snap_pvdr, CarInstanceUI fake_car ) {
			// Indices 0 to 3 move the display car's own tires onto the OLD snaps, and 4 to 7
			// create fresh tires for the NEW snaps. For example, idx 6 maps to FRONT_LEFT (6 % 4 =
			// 2) with NEW.
			for ( int idx = 0; idx < TIRE_MAX; ++idx ) {
				var tire_loc = (PitAnimSnapProvider.TireLocation)( idx % 4 );
				bool should_show_old_tire = idx < 4;

				var type = should_show_old_tire ? PitAnimSnapProvider.TireSnapType.OLD : PitAnimSnapProvider.TireSnapType.NEW;
				var tire_xform = snap_pvdr.GetTireSnap( type, tire_loc );

				// A prefab without a given snap simply skips that tire.
				if ( tire_xform == null ) { continue; }

				var tire_go = should_show_old_tire ? fake_car.m_tires[ idx ].gameObject : DORNEMEX.CarManager.CarManager.CreateTireUsingCarAppearance( appearance.id );

				tire_go.transform.SetParent( tire_xform );
				tire_go.transform.localPosition = Vector3.zero;

				if ( m_mirror ) {
					// On mirrored tracks each tire is turned 180 degrees about Y relative to its
					// snap.
					tire_go.transform.localRotation = Quaternion.Euler( new Vector3( 0f, 180f, 0f ) );
				}
				else {
					tire_go.transform.localRotation = Quaternion.identity;
				}
			}
		}
	}
}
