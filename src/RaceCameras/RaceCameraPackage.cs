/*
 * Drives the race view for one or two viewports: each viewport has an array of cameras, one of
 * which is current, rendering into a render texture shown by a RawImage. Awake picks the first
 * camera of each array and, on Windows or Steam, rebuilds the textures at screen size. SetSkyIdx
 * swaps the current cameras, and SetMode then wires cameras, textures, images and post effects for
 * full or split screen. BeginOverride and EndOverride form a pair per viewport index that hands a
 * viewport to an external camera and back, with per-index arrays recording which path was taken.
 */
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX;
using DORNEMEX.Types;
using static DORNEMEX.PlatformType;
using DORNEMEX.GameState;

using UnityStandardAssets.ImageEffects;

namespace RaceCameras
{
	public class RaceCameraPackage : MonoSingleton<RaceCameraPackage>
	{
		[SerializeField] private RenderTexture m_rt_full_screen;
		[SerializeField] private RenderTexture m_rt_split_0;
		[SerializeField] private RenderTexture m_rt_split_1;
		[SerializeField] private RawImage m_img_full_screen;
		[SerializeField] private RawImage m_img_split_0;
		[SerializeField] private RawImage m_img_split_1;
		[SerializeField] private Camera[] m_viewport1_cams;
		[SerializeField] private Camera[] m_viewport2_cams;

		public const int VIEWPORT_MAX = 2;

		/// <summary>
		/// Per-viewport state indexed 0 or 1: the camera in use for the current sky, the external
		/// camera while overridden (otherwise null), and whether the override took the raceday
		/// path.
		/// </summary>
		private Camera[] m_current_viewport_cameras = new Camera[VIEWPORT_MAX];
		private Camera[] m_external_overrides = new Camera[VIEWPORT_MAX];
		private bool[] m_is_using_raceday_cam = new bool[VIEWPORT_MAX];

		/// <summary>
		/// Holds the mode last applied by SetMode; get_camera_texture reads it to pick a target
		/// texture.
		/// </summary>
		private VIEW_MODE m_mode;

		protected override void Awake()
		{
			base.Awake();

			for ( int cam_idx = 0 ; cam_idx < VIEWPORT_MAX ; ++cam_idx )
			{
				// Element 0 of each viewport array is the default until SetSkyIdx picks another.
				m_current_viewport_cameras[ cam_idx ] = get_cams_array( cam_idx )[ 0 ];
			}

			if ( platform_is_pc() )
			{
				int screen_w = Screen.width;
				int screen_h = Screen.height;

				create_pc_render_textures( screen_w, screen_h );
				set_screen_canvas_scaler( screen_w, screen_h );
			}
		}

		private bool platform_is_pc()
		{
			Platform platform = PlatformProxy.platformFeatures.GetPlatformType().platform;

			return ( platform == Platform.WINDOWS || platform == Platform.STEAM );
		}

		private void create_pc_render_textures( int w, int h )
		{
			// Frees the GPU memory of the serialized textures before the fields are replaced.
			release_render_textures();

			int depth = 24;
			RenderTextureFormat format = RenderTextureFormat.ARGBHalf;
			RenderTextureReadWrite read_write = RenderTextureReadWrite.Linear;

			m_rt_full_screen = create_render_texture( w, h, depth, format, read_write, m_img_full_screen );
			// Split panes are full width and half height, so a 1920x1080 screen gives two 1920x540
			// textures.
			m_rt_split_0 = create_render_texture( w, h / VIEWPORT_MAX, depth, format, read_write, m_img_split_0 );
			m_rt_split_1 = create_render_texture( w, h / VIEWPORT_MAX, depth, format, read_write, m_img_split_1 );
		}

		private RenderTexture create_render_texture( int w, int h, int d, RenderTextureFormat f, RenderTextureReadWrite r, RawImage attach )
		{
			RenderTexture result = new RenderTexture( w, h, d, f, r );
			result.useMipMap = true;
			// Puts the new texture on its RawImage and sizes the image to match the texture.
			attach.texture = result;
			attach.SetNativeSize();

			return result;
		}

		private void set_screen_canvas_scaler( int w, int h )
		{
			CanvasScaler scaler = GetComponentInChildren<CanvasScaler>();
			scaler.referenceResolution = new Vector2( w, h );
		}

		private void configure_audio_listeners( Camera viewport_cam, Camera external_cam, OVERRIDE_MODE mode )
		{
			AudioListener al_x = external_cam.GetComponent<AudioListener>();
			AudioListener al_v = viewport_cam.GetComponent<AudioListener>();

			// Acts only when the external camera has a listener. On BEGIN the external listener
			// takes over and the viewport's is switched off, and END reverses that, so only one of
			// the pair listens at a time.
			if ( al_x != null )
			{
				bool enable_v = ( mode != OVERRIDE_MODE.BEGIN );

				if ( al_v != null )
				{
					al_v.enabled = enable_v;
				}

				al_x.enabled = !enable_v;
			}
		}

		private void activate_antialiasing( Camera c, bool b )
		{
			Antialiasing aa = c.GetComponent<Antialiasing>();

			if ( aa != null )
			{
				aa.enabled = b;
			}
		}

		private void activate_bloom( Camera c, bool b )
		{
			UltimateBloom bloom = c.GetComponent<UltimateBloom>();

			if ( bloom != null )
			{
				bloom.enabled = b;
			}
		}

		private void activate_lensflare( Camera c, bool b )
		{
			UltimateBloom bloom = c.GetComponent<UltimateBloom>();

			if ( bloom != null )
			{
				// Lens flare and anamorphic flare are part of this same Unity Bloom image effect.
				bloom.m_UseLensFlare = b;
				bloom.m_UseAnamorphicFlare = b;
			}
		}

		private Camera[] get_cams_array( int viewport_idx )
		{
			switch ( viewport_idx )
			{
			case 0: return m_viewport1_cams;
			case 1: return m_viewport2_cams;
			default: return null;
			}
		}

		private RenderTexture get_camera_texture( int idx )
		{
			switch ( idx )
			{
				// In full screen mode viewport 1 has no texture, so this returns null for it.
				case 0: return m_mode == VIEW_MODE.FULL ? m_rt_full_screen : m_rt_split_0;
				case 1: return m_mode == VIEW_MODE.FULL ? null : m_rt_split_1;
				default: return null;
			}
		}

		protected override void OnDestroy()
		{
			release_render_textures();
			base.OnDestroy();
		}

		private void release_render_textures()
		{
			// Each texture is released only when its GPU resource exists; the texture objects
			// themselves are kept.
			if ( m_rt_full_screen.IsCreated() )
			{
				m_rt_full_screen.Release();
			}
			if ( m_rt_split_0.IsCreated() )
			{
				m_rt_split_0.Release();
			}
			if ( m_rt_split_1.IsCreated() )
			{
				m_rt_split_1.Release();
			}
		}

		private void set_camera_fog( Camera cam, int fog_height, float fog_density, float fog_start_distance )
		{
			GlobalFog fog = cam.GetComponent<GlobalFog>();

			if ( fog != null )
			{
				// A negative argument leaves that fog setting unchanged, so SetFog(-1, 0.2f, -1f)
				// changes only the density.
				if ( fog_height >= 0 )
				{
					fog.height = fog_height;
				}
				if ( fog_density >= 0.0f )
				{
					fog.heightDensity = fog_density;
				}
				if ( fog_start_distance >= 0.0f )
				{
					fog.startDistance = fog_start_distance;
				}
			}
		}

		public void SetFog( int fog_height, float fog_density, float fog_start_distance )
		{
			for ( int n = 0 ; n < m_viewport1_cams.Length ; ++n )
			{
				set_camera_fog( m_viewport1_cams[ n ], fog_height, fog_density, fog_start_distance );
				set_camera_fog( m_viewport2_cams[ n ], fog_height, fog_density, fog_start_distance );
			}
		}

		public void SetSkyIdx( int sky_idx )
		{
			// Every camera of both viewports is deactivated first, so only the cameras chosen
			// below get reactivated; sky_idx indexes both arrays.
			for ( int n = 0 ; n < m_viewport1_cams.Length ; ++n )
			{
				m_viewport1_cams[ n ].gameObject.SetActive( false );
				m_viewport2_cams[ n ].gameObject.SetActive( false );
			}

			for ( int cam_idx = 0 ; cam_idx < VIEWPORT_MAX ; ++cam_idx )
			{
				m_current_viewport_cameras[ cam_idx ] = get_cams_array( cam_idx )[ sky_idx ];
			}

			// Reapplying the current mode activates the newly chosen cameras and gives them their
			// target textures and effects.
			SetMode( m_mode );
		}

		public void SetMode( VIEW_MODE mode )
		{
			bool enable_split_mode = ( mode == VIEW_MODE.SPLIT );

			// Enable cameras for panes and set their RTs.
			m_current_viewport_cameras[ 0 ].gameObject.SetActive( true );
			m_current_viewport_cameras[ 0 ].targetTexture = ( enable_split_mode ? m_rt_split_0 : m_rt_full_screen );

			m_current_viewport_cameras[ 1 ].gameObject.SetActive( enable_split_mode );
			m_current_viewport_cameras[ 1 ].targetTexture = m_rt_split_1;

			// Enable the RawImages which display their RT.
			m_img_split_0.gameObject.SetActive( enable_split_mode );
			m_img_split_1.gameObject.SetActive( enable_split_mode );
			m_img_full_screen.gameObject.SetActive( !enable_split_mode );

			if ( DORNEMEXShadowQualityManager.isInstantiated == true )
			{
				DORNEMEXShadowQualityManager.ForceUpdateSettings();
			}
			// Split screen caps the LOD at level 1, so the most detailed level 0 is skipped for
			// both panes.
			QualitySettings.maximumLODLevel = enable_split_mode ? 1 : 0;

			bool enable_antialiasing = false;
			bool enable_bloom = false;
			bool enable_lensflare = false;

			// On PC the player's graphics settings decide anti-aliasing, bloom, lens flare and
			// vsync, with bloom forced off in split screen. On other platforms only bloom is set:
			// on in full screen, off in split.
			if ( PlatformProxy.platformFeatures.GetPlatformType().isPC )
			{
				Settings.Data gfx_settings = GSProxy.playerState.GetSettingsData();
				enable_antialiasing = ( gfx_settings.antialiasing != 0 );
				enable_bloom = ( gfx_settings.bloom != 0 );
				enable_lensflare = ( gfx_settings.lensFlare != 0 );

				QualitySettings.vSyncCount = gfx_settings.VSync;

				for ( int n = 0 ; n < VIEWPORT_MAX ; ++n )
				{
					activate_antialiasing( m_current_viewport_cameras[ n ], enable_antialiasing );
					activate_bloom( m_current_viewport_cameras[ n ], !enable_split_mode && enable_bloom );
					activate_lensflare( m_current_viewport_cameras[ n ], enable_lensflare );
				}
			}
			else
			{
				for ( int n = 0 ; n < VIEWPORT_MAX ; ++n )
				{
					activate_bloom( m_current_viewport_cameras[ n ], !enable_split_mode );
				}
			}

			m_mode = mode;
		}

		private enum OVERRIDE_MODE
		{
			BEGIN, END
		}

		public VIEW_MODE GetMode()
		{
			return m_mode;
		}

		public Camera GetCamera( int idx )
		{
			return m_current_viewport_cameras[ idx ];
		}

		/// <summary>
		/// With use_raceday_cam, the game master is told to forget the viewport camera, which is
		/// made kinematic and attached under the external camera. When a copied animator controller
		/// is allowed, it is attached under the external camera's parent instead, and the external
		/// camera is disabled. Otherwise the viewport camera is disabled, and the external camera
		/// renders into this viewport's texture and takes the audio listener.
		/// </summary>
		public void BeginOverride( int idx, Camera external_cam, bool use_raceday_cam, bool ok_to_use_animator_from_camera )
		{
			DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();

			m_is_using_raceday_cam[ idx ] = use_raceday_cam;
			m_external_overrides[ idx ] = external_cam;

			Camera viewport_cam = GetCamera( idx );

			if ( use_raceday_cam )
			{
				game_master.ForgetCamera( idx );

				// Made kinematic so physics no longer moves the camera while it follows the
				// external one.
				Rigidbody body = viewport_cam.GetComponent<Rigidbody>();
				if ( body != null )
				{
					body.isKinematic = true;
				}

				Animator anim = external_cam.GetComponent<Animator>();
				if ( anim != null && ok_to_use_animator_from_camera )
				{
					Animator new_anim = viewport_cam.gameObject.AddComponent<Animator>();
					new_anim.runtimeAnimatorController = anim.runtimeAnimatorController;

					viewport_cam.transform.position = Vector3.zero;
					viewport_cam.transform.rotation = Quaternion.identity;
					viewport_cam.transform.SetParent( external_cam.transform.parent.transform, false );
				}
				else
				{
					viewport_cam.transform.position = Vector3.zero;
					viewport_cam.transform.rotation = Quaternion.identity;
					viewport_cam.transform.SetParent( external_cam.transform, false );
				}

				external_cam.enabled = false;
			}
			else
			{
				viewport_cam.enabled = false;

				configure_audio_listeners( viewport_cam, external_cam, OVERRIDE_MODE.BEGIN );

				RenderTexture rt = get_camera_texture( idx );
				external_cam.targetTexture = get_camera_texture( idx );
			};
		}

		/// <summary>
		/// Undoes BeginOverride for the same index using the path it recorded, so BeginOverride
		/// must have run for idx first. The raceday path restores physics, destroys any Animator on
		/// the camera, reattaches the camera to this object and hands it back with GiveCameraBack.
		/// </summary>
		public void EndOverride( int idx )
		{
			DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();

			Camera override_cam = m_external_overrides[ idx ];
			Camera viewport_cam = GetCamera( idx );

			if ( m_is_using_raceday_cam[ idx ] )
			{
				Rigidbody body = viewport_cam.GetComponent<Rigidbody>();
				if ( body != null )
				{
					body.isKinematic = false;
				}

				Animator anim = viewport_cam.GetComponent<Animator>();
				if ( anim != null )
				{
					Destroy( anim );
				}

				viewport_cam.transform.position = Vector3.zero;
				viewport_cam.transform.rotation = Quaternion.identity;
				viewport_cam.transform.SetParent( this.transform, false );

				game_master.GiveCameraBack( idx, viewport_cam );
			}
			else
			{
				viewport_cam.enabled = true;

				configure_audio_listeners( viewport_cam, override_cam, OVERRIDE_MODE.END );

				override_cam.targetTexture = null;
			}

			// Clearing these makes IsOverridden return false again for this index.
			m_external_overrides[ idx ] = null;
			m_is_using_raceday_cam[ idx ] = false;
		}

		public bool IsOverridden( int camera_idx )
		{
			return ( m_external_overrides[ camera_idx ] != null );
		}
	}
}
