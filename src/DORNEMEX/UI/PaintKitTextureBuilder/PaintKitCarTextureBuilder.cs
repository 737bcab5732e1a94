using DORNEMEX.CarManager;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Types;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_PaintKit;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

using Newtonsoft.Json;

using System;
using System.IO;

namespace DORNEMEX.UI.PaintKitTextureBuilder
{
	public class PaintKitCarTextureBuilder : MonoSingleton<PaintKitCarTextureBuilder>
	{
		private const string UNLOCK_DECAL_SETS = "PaintKitDecalSets";
		private const string UNLOCK_PINSTRIPE_SETS = "PaintKitPinstripeSets";
		private const int DECAL_SPOTS = 5;

		//PaintKit to render
		[System.Serializable]
		public class PaintKitDefinition
		{
			public CarModel model;
			public LeagueType league;
			public CareerCarNumberId car_number;
			public int wrap_or_decal; //this might be superfluous, but it also might be sweet if you want to make it BOTH
			public int wrap_id;
			public int rim_style;

			public DORNEMEXColorPickerColor base_color;
			public DORNEMEXColorPickerColor wrap_color;
			public DORNEMEXColorPickerColor pinstripe1_start;
			public DORNEMEXColorPickerColor pinstripe1_end;
			public DORNEMEXColorPickerColor pinstripe2_start;
			public DORNEMEXColorPickerColor pinstripe2_end;
			public DORNEMEXColorPickerColor pinstripe3_start;
			public DORNEMEXColorPickerColor pinstripe3_end;
			public DORNEMEXColorPickerColor car_number_color;
			public SpriteFinderData wrap_style;
			public SpriteFinderData pinstripe;

			public SpriteFinderData[] decals = new SpriteFinderData[DECAL_SPOTS];

			public PaintKitDefinition(CarModel car_model, LeagueType league_type)
			{
				model = car_model;
				league = league_type;

				// The default number is the fourth entry, so the number list needs at least 4
				// entries.
				car_number = GameDataManager.Instance.careerCarNumberList[ 3 ].id;

				wrap_or_decal = 1;
				wrap_id = 0;
				rim_style = 1;

				base_color = new DORNEMEXColorPickerColor( 36, 2 );
				wrap_color = new DORNEMEXColorPickerColor( 19, 18 );
				pinstripe1_start = new DORNEMEXColorPickerColor( 24, 18 );
				pinstripe1_end = new DORNEMEXColorPickerColor( 24, 18 );
				pinstripe2_start = new DORNEMEXColorPickerColor( 21, 18 );
				pinstripe2_end = new DORNEMEXColorPickerColor( 21, 18 );
				pinstripe3_start = new DORNEMEXColorPickerColor( 36, 2 );
				pinstripe3_end = new DORNEMEXColorPickerColor( 36, 2 );
				car_number_color = new DORNEMEXColorPickerColor( 36, 36 );

				//set some defaults for decals on the pinstripes and decal
				int[] default_decals = { 9, 1, 16, 17, 9 };

				for ( int i = 0; i < decals.Length; i++ )
				{
					// Every spot gets a decal, with set 0 and index from the defaults, and 0
					// beyond them.
					decals[ i ] = new SpriteFinderData( 0, 0, i < default_decals.Length ? default_decals[ i ] : 0 );
				}

				wrap_style = new SpriteFinderData( 0, 0, 0 );
				pinstripe = new SpriteFinderData( 0, 0, 0 );
			}

			public static PaintKitDefinition MakeDefault( LeagueType league )
			{
				return new PaintKitDefinition( CarModel.FORD, league );
			}

			public bool IsValid()
			{
				if ( CarManager.CarManager.IsValidRacingCarModel( model ) == false )
				{
					return false;
				}

				if ( LeagueManager.IsValidLeague( league ) == false )
				{
					return false;
				}

				if ( GameDataManager.Instance.careerCarNumberList.ContainsId( car_number ) == false )
				{
					return false;
				}

				// 1 is the only accepted value, and Randomize and the constructor always set it.
				if ( wrap_or_decal != 1 )
				{
					return false;
				}

				if ( TireLoader.IsValidRimMat( (TireLoader.RIM_MAT_NAMES)rim_style ) == false )
				{
					return false;
				}

				if ( ( base_color.IsValid() == false )
				     || ( wrap_color.IsValid() == false )
				     || ( pinstripe1_start.IsValid() == false )
				     || ( pinstripe1_end.IsValid() == false )
				     || ( pinstripe2_start.IsValid() == false )
				     || ( pinstripe2_end.IsValid() == false )
				     || ( pinstripe3_start.IsValid() == false )
				     || ( pinstripe3_end.IsValid() == false )
				     || ( car_number_color.IsValid() == false )
				   )
				{
					return false;
				}

				// Decals are not checked, so null entries are allowed and mean no decal at that
				// spot.
				if ( pinstripe == null || wrap_style == null )
				{
					return false;
				}

				return true;
			}

			public string SerializeToJSON()
			{
				return JsonConvert.SerializeObject( this );
			}

			public static PaintKitDefinition DeserializeFromJSON( string json, LeagueType expected_league )
			{
				PaintKitDefinition result = null;
				try
				{
					result = JsonConvert.DeserializeObject<PaintKitDefinition>( json );
				}
				catch ( Exception )
				{
					result = null;
				}
				// Invalid or foreign league JSON quietly becomes the default for the expected
				// league, never null.
				if ( result == null || result.IsValid() == false || result.league != expected_league )
				{
					return MakeDefault( expected_league );
				}

				return result;
			}

			public void Randomize( System.Random r, LeagueType t )
			{
				// Model and league come from the first three enum values, and the league argument
				// t is not used.
				model = (CarModel)r.Next( 0, 3 );
				league = (LeagueType)r.Next( 0, 3 );

				CareerCarNumberList number_list = GameDataManager.Instance.careerCarNumberList;
				int random_idx = r.Next( 0, number_list.Count );
				car_number = number_list[ random_idx ].id;

				wrap_or_decal = 1;
				wrap_id = 0;
				rim_style = r.Next( 0, 12 );

				base_color = new DORNEMEXColorPickerColor( 0, 0 );
				base_color.Randomize( r );

				wrap_color = new DORNEMEXColorPickerColor( 0, 0 );
				wrap_color.Randomize( r );

				pinstripe1_start = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe1_start.Randomize( r );
				pinstripe1_end = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe1_end.Randomize( r );
				pinstripe2_start = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe2_start.Randomize( r );
				pinstripe2_end = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe2_end.Randomize( r );
				pinstripe3_start = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe3_start.Randomize( r );
				pinstripe3_end = new DORNEMEXColorPickerColor( 0, 0 );
				pinstripe3_end.Randomize( r );

				car_number_color = new DORNEMEXColorPickerColor( 0, 0 );
				car_number_color.Randomize( r );

				decals = new SpriteFinderData[ DECAL_SPOTS ];
				for ( int i = 0; i < decals.Length; i++ )
				{
					//occasionally we want to make the decal null as well
					if ( r.Next( 0, 10 ) == 0 )
					{
						decals[ i ] = null; //this means NO decal at this spot
					}
					else
					{
						decals[ i ] = new SpriteFinderData();
						decals[ i ].Randomize( r );
					}
				}

				//occasionally we want to make the wrap style null as well
				if ( r.Next( 0, 10 ) == 0 )
				{
					wrap_style = null; //this means NO wrap style at this spot
				}
				else
				{
					wrap_style = new SpriteFinderData();
					wrap_style.Randomize( r );
				}

				//occasionally we want to make the pinstripe null as well
				if ( r.Next( 0, 10 ) == 0 )
				{
					pinstripe = null; //this means NO pinstripe at this spot
				}
				else
				{
					pinstripe = new SpriteFinderData();
					pinstripe.Randomize( r );
				}
			}
		}

		//this finds the sprite we want [in the correct bundle / set] by just giving it
		//the index we want
		[System.Serializable]
		public class SpriteFinderData
		{
			public int asset_bundle_idx;
			public int set;
			public int idx_in_set;

			public SpriteFinderData()
			{
				ClearData();
			}

			public SpriteFinderData( int asset_bundle, int start_set, int start_idx_in_set )
			{
				asset_bundle_idx = asset_bundle;
				set = start_set;
				idx_in_set = start_idx_in_set;
			}

			public void Randomize( System.Random r )
			{
				idx_in_set = r.Next( 0, 100 );
				set = r.Next( 0, 5 );
				asset_bundle_idx = r.Next( 0, 5 );
			}

			public void ClearData()
			{
				// -1 in asset_bundle_idx marks empty; lookups treat it as no sprite.
				asset_bundle_idx = -1;
				set = -1;
				idx_in_set = -1;
			}

			public void Set( CAR_LAYER_DETAILS detail )
			{
				asset_bundle_idx = detail.asset_bundle_idx;
				set = detail.set;
				idx_in_set = detail.idx_in_set;
			}
		}

		//used for pinstripes, decals, wrap style to keep all details in one place.  players can select a wrap style / pinstripe / decal [actually can select Set and then offset in Set]
		public enum DecalGraphicGroups
		{
			HOOD,
			DECKLID,
			REAR_TV,
			FRONT_WHEEL,
			REAR_WHEEL,
			MAX
		}

		//this class is used to loop through the available pinstripes / decals / decalsets that we want to show to the player
		public class CAR_LAYER_DETAILS
		{
			public LeagueType league;
			public CarModel car_model;
			public int asset_bundle_idx; //if this is too slow, we can use an enum.  Quick, but prone to bugs.  (-1 for layers we don't include)
			public int set;		//includes pinstripe & decal sets
			public Sprite graphic;
			public int colors_in_layer1;  //is it a r / g / b / a pinstripe?  or is it a single color, ie greyscale decal
			public int colors_in_layer2;  //is it a r / g / b / a pinstripe?  or is it a single color, ie greyscale decal
			public int colors_in_layer3;  //is it a r / g / b / a pinstripe?  or is it a single color, ie greyscale decal
			public int idx_in_set;

			public CAR_LAYER_DETAILS(){}
		}

		[SerializeField]
		private GameObject m_root_node;

		[SerializeField]
		private Material m_primary_rect;

		[SerializeField]
		private Material m_pinstriping;

		[SerializeField]
		private MeshRenderer m_pinstriping_mesh;

		[SerializeField]
		private MeshRenderer m_car_base_color;
		private MaterialPropertyBlock m_car_base_color_block;
		private MaterialPropertyBlock m_car_number_color_block;
		private MaterialPropertyBlock m_pinstriping_color_block;

		[SerializeField]
		private PaintKitDecalSet[] m_decal_sets;
		[SerializeField]
		private Camera m_cam;
		[SerializeField]
		private Sprite m_invisible_texture;

		private PaintKitDecalSet m_desired_decal_set;
		private bool m_copy_texture_on_next_frame;
		[SerializeField]
		private TextureSwapper m_texture_swapper;

		public enum PaintkitMode
		{
			Multiplayer = 0,
			Singleplayer = 1,
		}

		//optimization stuff
		//added textures to the prefabs to represent the 3 different car texture setups
		//instead of rendering for 15 seconds at start of the game, we can load from rabs and display quicker
		private bool m_capture_multiplayer_car;
		private Texture2D m_captured_multiplayer_car_texture;

		private int m_current_decal_set_idx;
		private const int MAX_CAR_TEXTURES = 3;
		private Texture2D[] m_car_textures = new Texture2D[ MAX_CAR_TEXTURES ];
		private Texture2D m_live_car_texture;

		private int m_width_of_cam;
		private int m_height_of_cam;

		private string[] m_bundle_names =
		{
			"basepaintkit.rab",
		};

		private int m_capture_car_on_next_update_into_slot = -1;

		private List<CAR_LAYER_DETAILS> m_base_layers = new List<CAR_LAYER_DETAILS>();
		private List<CAR_LAYER_DETAILS> m_pinstripes = new List<CAR_LAYER_DETAILS>();
		private List<PaintKitSpriteChooserData> m_decal_icon_list = new List<PaintKitSpriteChooserData>();
		private List<int> m_available_decal_sets = new List<int>();

		private const int SET_PARAM = 0;
		private const int LEAGUE_PARAM = 1;
		private const int MAKE_PARAM = 2;
		/// <summary>
		/// DECAL_IDX_IN_SET_PARAM and MAKE_PARAM are both 2 because decal names and car layer names
		/// are laid out differently. Each index is only valid for its own kind of name.
		/// </summary>
		private const int DECAL_IDX_IN_SET_PARAM = 2;
		private const int LAYER_PARAM = 3;
		private const int SUB_LAYER_PARAM = 4;
		private const int REGULAR_IDX_IN_SET_PARAM = 5;

		public IEnumerator EnablePaintKit( LeagueType[] league, CarModel[] car_model, PaintkitMode mode )
		{
			m_root_node.SetActive( true );

			m_car_base_color_block = new MaterialPropertyBlock();
			m_car_number_color_block = new MaterialPropertyBlock();
			m_pinstriping_color_block = new MaterialPropertyBlock();

			//creates the temporary texture that the prefab is rendering to
			if ( mode == PaintkitMode.Singleplayer )
			{
				// Singleplayer renders at 4096x2048; multiplayer uses 1024x512 to keep captures
				// small. The camera size saved below sets the size of every texture made
				// afterwards.
				m_cam.targetTexture = new RenderTexture( 4096, 2048, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB );
			}
			else
			{
				m_cam.targetTexture = new RenderTexture( 1024, 512, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB );
			}
			m_cam.targetTexture.wrapMode = TextureWrapMode.Repeat;
			m_cam.targetTexture.useMipMap = true;
			m_cam.targetTexture.Create();

			m_width_of_cam = m_cam.targetTexture.width;
			m_height_of_cam = m_cam.targetTexture.height;

			yield return build_car_tables( league, car_model, mode );
		}

		public CarModel[] AllCarModels()
		{
			return new CarModel[] { CarModel.CHEVY, CarModel.FORD, CarModel.TOYOTA };
		}

		public LeagueType[] AllLeagueTypes()
		{
			return new LeagueType[] { LeagueType.CUP, LeagueType.TRUCK, LeagueType.XFINITY };
		}

		public void UpdateAllDecals( PaintKitDefinition pkd )
		{
			set_decals( pkd.decals );
		}

		public void BuildCarTexture( PaintKitDefinition pkd )
		{
			// Exactly one decal set object is left active. If none matches, m_desired_decal_set
			// keeps its previous value, which may be null.
			foreach ( PaintKitDecalSet set in m_decal_sets )
			{
				if ( pkd.model == set.m_car_model &&
				     pkd.league == set.m_league )
				{
					set.gameObject.SetActive( true );
					m_desired_decal_set = set;
				}
				else
				{
					set.gameObject.SetActive( false );
				}
			}

			m_texture_swapper.SetTexture( m_primary_rect.name, GetPrimarySprite( pkd ) );
			m_car_base_color_block.SetColor( "_Color", pkd.base_color.GetColor() );
			m_car_base_color.SetPropertyBlock( m_car_base_color_block );

			set_pinstriping( pkd );

			m_car_number_color_block.SetColor( "_Color", pkd.car_number_color.GetColor() );
			set_numbers( pkd.car_number, m_car_number_color_block );
		}

		public Texture2D GetRenderedCarTexture( LeagueType league )
		{
			int league_idx = (int)league;
			return m_car_textures[ league_idx ];
		}

		public void DisablePaintKit()
		{
			clean_up_car_tables();

			//cleans up that texture
			m_cam.targetTexture.Release();
			Destroy( m_cam.targetTexture );
			m_cam.targetTexture = null;

			m_root_node.SetActive( false );
		}

		public RenderTexture GetRenderTexture()
		{
			return m_cam.targetTexture;
		}

		public string[] GetAssetBundleNames()
		{
			return m_bundle_names;
		}

		public int GetTotalDecalSets()
		{
			return m_available_decal_sets.Count;
		}

		public void SetCurrentDecalSet( int set )
		{
			for ( int i = 0; i < m_available_decal_sets.Count; i++ )
			{
				if ( m_available_decal_sets[ i ] == set )
				{
					m_current_decal_set_idx = i;
					return;
				}
			}

			// An unknown set falls back to the first available set.
			m_current_decal_set_idx = 0;
		}

		public string GetDecalSetString()
		{
			return ( "Set " + ( m_current_decal_set_idx + 1 ).ToString() + " of " + GetTotalDecalSets().ToString() );
		}

		public int GetCurrentDecalSet()
		{
			// This throws if no decal set was loaded, because the list is empty.
			return m_available_decal_sets[ m_current_decal_set_idx ];
		}

		public void NextDecalSet()
		{
			m_current_decal_set_idx++;
			if ( m_current_decal_set_idx >= m_available_decal_sets.Count )
			{
				m_current_decal_set_idx = 0;
			}
		}

		public void PrevDecalSet()
		{
			m_current_decal_set_idx--;
			if ( m_current_decal_set_idx < 0 )
			{
				// Wraps to the last set; with an empty list the index becomes -1.
				m_current_decal_set_idx = m_available_decal_sets.Count - 1;
			}
		}

		public void CreateLiveCarTexture()
		{
			m_live_car_texture = new Texture2D( m_width_of_cam, m_height_of_cam, TextureFormat.ARGB32, true, false );
		}

		public void CleanupLiveCarTexture()
		{
			if ( m_live_car_texture != null )
			{
				Destroy( m_live_car_texture );
			}
		}

		public Texture GetLiveCarTexture()
		{
			return m_live_car_texture;
		}

		public void CopyRenderTextureToLiveCarTexture()
		{
			//since we are in starting up stage, we cannot copy yet.  wait until OnRenderObject is called, enough
			//time has been given to the textures to initialize themselves
			m_copy_texture_on_next_frame = true;
		}

		private void clean_up_car_tables()
		{
			//destroy all the assets in the lists
			for ( int i = 0; i < m_decal_icon_list.Count; i++ )
			{
				// Sprites were loaded from bundles, so destroying them needs allowDestroyinorriLio
				// set to true. The lists are cleared by the caller afterwards.
				DestroyImmediate( m_decal_icon_list[ i ].sprite, true );
			}
			for ( int i = 0; i < m_base_layers.Count; i++ )
			{
				DestroyImmediate( m_base_layers[ i ].graphic, true );
			}
			for ( int i = 0; i < m_pinstripes.Count; i++ )
			{
				DestroyImmediate( m_pinstripes[ i ].graphic, true );
			}
		}

		private IEnumerator build_car_tables( LeagueType[] league, CarModel[] car_model, PaintkitMode mode )
		{
			clean_up_car_tables();

			m_decal_icon_list.Clear();
			m_available_decal_sets.Clear();
			m_base_layers.Clear();
			m_pinstripes.Clear();

			for ( int asset_bundle_idx = 0; asset_bundle_idx < m_bundle_names.Length; asset_bundle_idx++ )
			{
				//have to wait for bundle to load, can co-routine if we need to make this performant
				yield return AssetBundleManager.LoadBundleAsync( m_bundle_names[ asset_bundle_idx ] );

				//get the asset_bundle_assets
				string[] asset_bundle_assets = AssetBundleManager.GetAssetNamesFromBundle( m_bundle_names[ asset_bundle_idx ] );

				for ( int i = 0; i < asset_bundle_assets.Length; i++ )
				{
					// Trim the path to find just the base filename.
					int end_of_path = asset_bundle_assets[ i ].LastIndexOf( '/' ) + 1;
					int file_extension = asset_bundle_assets[ i ].LastIndexOf( '.' ); //".jpg"

					// Asset file names are split on '_' after the folder and extension are
					// stripped. Decal names have exactly 3 parts: set, "dec", index in set. Car
					// layer names have at least 5 parts: set, league, make, layer, sub layer, and
					// optionally an index in set. For a name with no '.', LastIndexOf returns -1
					// and the Substring length goes negative, so Substring throws.
					string[] sub_strings = asset_bundle_assets[ i ].Substring( end_of_path, file_extension - end_of_path ).Split( '_' );

					bool car_layer = false;
					if ( sub_strings.Length >= 5 )
					{
						car_layer = true;
					}
					bool decal_layer = false;
					if ( sub_strings.Length == 3 )
					{
						if ( sub_strings[ 1 ].ToLower() == "dec" )
						{
							decal_layer = true;
						}
					}

					// This reads sub_strings[2] for every name, so a name with fewer than 3 parts
					// throws here before decal or car checks run. For a decal name the third part
					// is the index, so get_make_from_string returns -1 there; make is only used on
					// the car layer branch.
					int make = get_make_from_string( sub_strings[ 2 ] );

					if ( decal_layer )
					{
						int set = int.Parse( sub_strings[ SET_PARAM ] );
						// Multiplayer skips the unlock check, so a teammate's livery can use sets
						// this player hasn't unlocked. Set 0 is always available.
						bool set_is_valid = ( mode == PaintkitMode.Multiplayer || set == 0 || BaseSingleton<DLCUnlockManager>.Instance.IsUnlocked( UNLOCK_DECAL_SETS, set.ToString() ) );

						if ( set_is_valid )
						{
							//only add the decal set if we found a new one
							if ( m_available_decal_sets.Contains( set ) == false )
							{
								m_available_decal_sets.Add( set );
							}

							//make sprite for one of the decals and store it
							PaintKitSpriteChooserData icon_sprite_chooser = new PaintKitSpriteChooserData();

							int idx_in_set = int.Parse( sub_strings[ DECAL_IDX_IN_SET_PARAM ] );
							icon_sprite_chooser.sfd = new SpriteFinderData( asset_bundle_idx, set, idx_in_set );

							AssetBundleRequest req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( m_bundle_names[ asset_bundle_idx ], asset_bundle_assets[ i ] );
							yield return req;
							icon_sprite_chooser.sprite = (Sprite)req.asset;

							m_decal_icon_list.Add( icon_sprite_chooser );
						}
					}
					else if ( car_layer &&
					          string_matches_league( sub_strings[ LEAGUE_PARAM ].ToLower(), league ) &&
					          make_matches_make_list( make, car_model ) &&
					          ( should_ignore_this_layer( sub_strings ) == false ) )
					{
						//create CAR_LAYER_DETAILS and store these away
						CAR_LAYER_DETAILS layer_details = new CAR_LAYER_DETAILS();

						layer_details.car_model = (CarModel)make;
						layer_details.league = get_league_from_string( sub_strings[ LEAGUE_PARAM ] );
						AssetBundleRequest req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( m_bundle_names[ asset_bundle_idx ], asset_bundle_assets[ i ] );
						yield return req;
						layer_details.graphic = (Sprite)req.asset;
						layer_details.set = int.Parse( sub_strings[ SET_PARAM ] );

						layer_details.colors_in_layer1 = 0;
						layer_details.colors_in_layer2 = 0;
						layer_details.colors_in_layer3 = 0;

						//sometimes we have pinstripes but no index_in_set cause only one layered texture for that set
						if ( sub_strings.Length > REGULAR_IDX_IN_SET_PARAM )
						{
							layer_details.idx_in_set = int.Parse( sub_strings[ REGULAR_IDX_IN_SET_PARAM ] );
						}
						else
						{
							layer_details.idx_in_set = 0;
						}

						layer_details.asset_bundle_idx = asset_bundle_idx;

						if ( sub_strings[ LAYER_PARAM ].ToLower() == "base" )
						{
							m_base_layers.Add( layer_details );
						}
						else if ( sub_strings[ LAYER_PARAM ].ToLower().StartsWith( "paint" ) )
						{
							// Pinstripe sets are checked against their own unlock key, apart from
							// decal sets. Set 0 and multiplayer always pass.
							int set_idx = int.Parse( sub_strings[ 0 ] );
							bool set_is_valid = ( mode == PaintkitMode.Multiplayer || set_idx == 0 || BaseSingleton<DLCUnlockManager>.Instance.IsUnlocked( UNLOCK_PINSTRIPE_SETS, set_idx.ToString() ) );

							if ( set_is_valid )
							{
								// The three characters after "paint" are digits, each turned into
								// its count by subtracting '0' (48). For example, "paint212" gives
								// 2, 1, 2, which marks layers 1 and 3 as two colour gradients. The
								// layer part must be at least 8 characters long, or the index
								// throws.
								layer_details.colors_in_layer1 = ( sub_strings[ LAYER_PARAM ] )[ 5 ] - 48;
								layer_details.colors_in_layer2 = ( sub_strings[ LAYER_PARAM ] )[ 6 ] - 48;
								layer_details.colors_in_layer3 = ( sub_strings[ LAYER_PARAM ] )[ 7 ] - 48;

								m_pinstripes.Add( layer_details );
							}
						}
						else if ( sub_strings[ LAYER_PARAM ].ToLower() == "wrap" )
						{
						}
					}
				}

				//after done loading the layers, unload the RAB so we don't leak out memory
				bool result = AssetBundleManager.UnloadBundle( m_bundle_names[ asset_bundle_idx ] );

				//unload assets that are not currently associated with loaded objects, they will re-load on the next Graphic change
				yield return Resources.UnloadUnusedAssets();
			}

			//set the current_decal_set to '0' because assumption that someone has logged into this account for a week, didn't beat underworld but unlocked all decal packs
			//they would see a 'random' decal pack on the decals, which would not be very user friendly.  We want to show a familiar looking car
			m_current_decal_set_idx = 0;
		}

		public int GetTotalDecalsInSet()
		{
			int set = m_available_decal_sets[ m_current_decal_set_idx ];

			int total_in_set = 0;

			for ( int i = 0; i < m_decal_icon_list.Count; i++ )
			{
				if ( set == m_decal_icon_list[ i ].sfd.set )
				{
					total_in_set++;
				}
			}

			return total_in_set;
		}

		public PaintKitSpriteChooserData GetDecalFromCurrentSet( int decal_idx )
		{
			int set = m_available_decal_sets[ m_current_decal_set_idx ];

			for ( int i = 0; i < m_decal_icon_list.Count; i++ )
			{
				//find the icon so we know how to find this decal in the asset bundle we loaded [asset_bundle_idx + set + idx_in_set == unique id in way we can find
				if ( m_decal_icon_list[ i ].sfd.set == set &&
				     m_decal_icon_list[ i ].sfd.idx_in_set == decal_idx )
				{
					return m_decal_icon_list[ i ];
				}
			}

			return null;
		}

		public int GetTotalPinstripes()
		{
			return m_pinstripes.Count;
		}

		public SpriteFinderData GetPinstripeSpriteFinder( int index )
		{
			SpriteFinderData sfd = new SpriteFinderData();
			sfd.Set( m_pinstripes[ index ] );

			return sfd;
		}

		public List<PaintKitSpriteChooserData> GetDecalIconList()
		{
			return m_decal_icon_list;
		}

		//result of null means texture never loaded
		public Sprite GetDecalIconFromLoadedList( SpriteFinderData data_we_want )
		{
			if ( data_we_want == null || data_we_want.asset_bundle_idx == -1 )
			{
				return null;
			}

			for ( int i = 0; i < m_decal_icon_list.Count; i++ )
			{
				//find the icon so we know how to find this decal in the asset bundle we loaded [asset_bundle_idx + set + idx_in_set == unique id in way we can find
				if ( m_decal_icon_list[ i ].sfd.asset_bundle_idx == data_we_want.asset_bundle_idx &&
				     m_decal_icon_list[ i ].sfd.set == data_we_want.set &&
				     m_decal_icon_list[ i ].sfd.idx_in_set == data_we_want.idx_in_set )
				{
					return m_decal_icon_list[ i ].sprite;
				}
			}

			return null;
		}

		//result of -1 means couldn't find layer
		private int FindLayerIdx( PaintKitDefinition pkd, List<CAR_LAYER_DETAILS> list_to_search, SpriteFinderData data_we_want )
		{
			for ( int i = 0; i < list_to_search.Count; i++ )
			{
				if ( list_to_search[ i ].car_model == pkd.model &&
				     list_to_search[ i ].league == pkd.league &&
				     list_to_search[ i ].idx_in_set == data_we_want.idx_in_set &&
				     list_to_search[ i ].set == data_we_want.set &&
				     list_to_search[ i ].asset_bundle_idx == data_we_want.asset_bundle_idx )
				{
					return i;
				}
			}

			return -1;
		}

		public int FindPinstripeSpriteIdx( PaintKitDefinition pkd, SpriteFinderData sprite_finder )
		{
			if ( sprite_finder.asset_bundle_idx == -1 )
			{
				return -1;
			}

			return FindLayerIdx( pkd, m_pinstripes, sprite_finder );
		}

		public int GetColorLayersOfPinstripe( int pinstripe_we_want, int layer )
		{
			if ( layer == 0 )
			{
				return m_pinstripes[ pinstripe_we_want ].colors_in_layer1;
			}
			else if ( layer == 1 )
			{
				return m_pinstripes[ pinstripe_we_want ].colors_in_layer2;
			}
			else if ( layer == 2 )
			{
				return m_pinstripes[ pinstripe_we_want ].colors_in_layer3;
			}

			return 0;
		}

		public Texture GetPrimarySprite( PaintKitDefinition pkd )
		{
			//find the Pkd we want
			for ( int i = 0; i < m_base_layers.Count; i++ )
			{
				if ( m_base_layers[ i ].league == pkd.league &&
				     m_base_layers[ i ].car_model == pkd.model )
				{
					// The first base layer for the league and model is used, whatever its set.
					return m_base_layers[ i ].graphic.texture;
				}
			}

			bool class_found = false;

			for ( int i = 0; i < m_base_layers.Count; i++ )
			{
				if ( m_base_layers[ i ].league == pkd.league )
				{
					class_found = true;
				}
			}

			//expecting to find the class at least, so we are passing in League Type we expected to find
			UnityEngine.Debug.Assert( class_found == true, "Couldn't find the class for base_layer we were looking for" );

			return null;
		}

		public IEnumerator CreateMultiplayerPaintKitCar( PaintKitDefinition paint_kit_def )
		{
			//setup ui
			BuildCarTexture( paint_kit_def );
			UpdateAllDecals( paint_kit_def );

			//sets up texture
			m_captured_multiplayer_car_texture = new Texture2D( m_width_of_cam, m_height_of_cam, TextureFormat.ARGB32, true, false );

			//wait a couple frames to make sure the UI has set itself up
			yield return null;
			yield return new WaitForEndOfFrame();

			//just grabs the data from the team captain client cause they know their paint kit
			m_capture_multiplayer_car = true;

			// This polls until OnRenderObject has copied the frame into the captured texture.
			while ( m_capture_multiplayer_car == true )
			{
				yield return null;
			}

			// The texture is handed back as the coroutine's last yielded value.
			yield return m_captured_multiplayer_car_texture;
		}

		public IEnumerator LoadSavedPaintKits()
		{
			// The league index is used directly as the array slot, so this assumes the LeagueType
			// values for the three leagues are 0, 1 and 2.
			for ( int league_idx = 0; league_idx < MAX_CAR_TEXTURES; league_idx++ )
			{
				PaintKitDefinition saved_paint_kit_def = GSProxy.playerState.GetPaintKitDefinition( (LeagueType)league_idx );

				//compute a unique hash for this paintkit, will have to worry about changes to paintkit over time & invalidate cache
				byte[] our_hash = NewsfeedCacheData.MD5HashCalculator.CalcHash( saved_paint_kit_def );

				string filename = get_cache_filename( our_hash );
				if ( filename != null && does_file_exist_in_cache( filename ) == true )
				{
					//load this file
					byte[] data = load_file_from_cache( filename );

					// The raw bytes must match this size, format and mip setting exactly. A cache
					// file written at a different camera size, such as 1024x512 versus 4096x2048,
					// will not load correctly.
					Texture2D format_probe = new Texture2D( m_width_of_cam, m_height_of_cam, TextureFormat.RGB24, true, false );
					format_probe.Compress( true );
					TextureFormat cached_format = format_probe.format;
					Destroy( format_probe );

					m_car_textures[ league_idx ] = new Texture2D( m_width_of_cam, m_height_of_cam, cached_format, true, false );
					m_car_textures[ league_idx ].LoadRawTextureData( data );
					m_car_textures[ league_idx ].Apply();
				}
				else
				{
					//setup ui
					BuildCarTexture( saved_paint_kit_def );
					UpdateAllDecals( saved_paint_kit_def );

					yield return null;

					//wait a couple frames to make sure the UI has set itself up
					yield return new WaitForEndOfFrame();

					yield return SaveCurrentCamTargetTexture( saved_paint_kit_def );
				}
			}
		}

		//called after all rendering has finished for a given camera.  Helps synch update so we don't have data race on new Texture2D and
		//graphics.copy texture
		protected void OnRenderObject()
		{
			if ( m_copy_texture_on_next_frame == true )
			{
				// CopyTexture needs matching size and format on both textures.
				// CreateLiveCarTexture must have run after EnablePaintKit, so the width and height
				// match the camera target.
				Graphics.CopyTexture( m_cam.targetTexture, m_live_car_texture );
				m_copy_texture_on_next_frame = false;
			}

			if ( m_capture_multiplayer_car == true )
			{
				Graphics.CopyTexture( m_cam.targetTexture, m_captured_multiplayer_car_texture );

				m_capture_multiplayer_car = false;
			}

			if ( m_capture_car_on_next_update_into_slot >= 0 )
			{
				RenderTexture.active = m_cam.targetTexture;

				// ReadPixels reads from RenderTexture.active, so the camera target must be set as
				// active first and then cleared. The slot texture must already exist at the camera
				// size, as SaveCurrentCamTargetTexture creates it.
				m_car_textures[ m_capture_car_on_next_update_into_slot ].ReadPixels( new Rect( 0f, 0f, m_cam.targetTexture.width, m_cam.targetTexture.height ), 0, 0 );
				m_car_textures[ m_capture_car_on_next_update_into_slot ].Apply();

				RenderTexture.active = null;

				m_capture_car_on_next_update_into_slot = -1;
			}
		}

		public IEnumerator SaveCurrentCamTargetTexture( PaintKitDefinition pkd )
		{
			// The slot is the league's enum value, so MAX_CAR_TEXTURES has to cover every league
			// that can be rendered.
			int league_slot = (int)pkd.league;

			if ( m_car_textures[ league_slot ] != null )
			{
				Destroy( m_car_textures[ league_slot ] );
			}
			m_car_textures[ league_slot ] = new Texture2D( m_width_of_cam, m_height_of_cam, TextureFormat.RGB24, true, false );

			m_capture_car_on_next_update_into_slot = league_slot;

			// This waits until OnRenderObject has read the pixels and reset the slot to -1.
			while ( m_capture_car_on_next_update_into_slot >= 0 )
			{
				yield return null;
			}

			//compute a unique hash for this paintkit, will have to worry about changes to paintkit over time & invalidate cache
			byte[] our_hash = NewsfeedCacheData.MD5HashCalculator.CalcHash( pkd );

			string filename = get_cache_filename( our_hash );

			// Compress runs before GetRawTextureData, so the bytes saved to disk are compressed
			// data. This is why LoadSavedPaintKits builds a texture at the camera size in the
			// format Compress picks to load them. Compression depends on the platform, so the saved format and the format
			// used on load must stay in step.
			m_car_textures[ league_slot ].Compress( true );
			if ( filename != null )
			{
				byte[] m_texture_to_save = m_car_textures[ league_slot ].GetRawTextureData();
				save_to_cache( filename, m_texture_to_save );
			}
		}

		public void SetOneDecal( DecalGraphicGroups group, SpriteFinderData decal_sfd )
		{
			if ( group != DecalGraphicGroups.MAX )
			{
				set_sprites_in_decal( m_desired_decal_set.GetMaterial( group ), decal_sfd );
			}
		}

		private void set_sprites_in_decal( Material decal_mat, SpriteFinderData decal )
		{
			//if decal isn't null and asset_bundle_idx is positive 'positive'
			Texture texture_to_put_on_set = null;
			// A null or negative entry, or one with no match, shows the invisible texture instead,
			// so the slot is cleared.
			if ( decal != null && decal.asset_bundle_idx >= 0 )
			{
				//find the sprite to put on the decal
				//hacky, but if performance is bottle neck, maybe store off the data another way or access loaded data another way
				for ( int i = 0; i < m_decal_icon_list.Count; i++ )
				{
					if ( m_decal_icon_list[ i ].sfd.asset_bundle_idx == decal.asset_bundle_idx &&
					     m_decal_icon_list[ i ].sfd.idx_in_set == decal.idx_in_set &&
					     m_decal_icon_list[ i ].sfd.set == decal.set )
					{
						texture_to_put_on_set = m_decal_icon_list[ i ].sprite.texture;
						break;
					}
				}
			}

			if ( texture_to_put_on_set != null )
			{
				m_texture_swapper.SetTexture( decal_mat.name, texture_to_put_on_set );
			}
			else
			{
				m_texture_swapper.SetTexture( decal_mat.name, m_invisible_texture.texture );
			}
		}

		private void set_decals( SpriteFinderData[] decals )
		{
			foreach ( DecalGraphicGroups group in Enum.GetValues( typeof ( DecalGraphicGroups ) ) )
			{
				if ( group != DecalGraphicGroups.MAX )
				{
					// decals must hold at least one entry per group (5), indexed by the group's
					// enum value.
					set_sprites_in_decal( m_desired_decal_set.GetMaterial( group ), decals[ (int)group ] );
				}
			}
		}

		private Texture find_car_layer_detail_texture( PaintKitDefinition pkd, List<CAR_LAYER_DETAILS> car_layers, SpriteFinderData finder_data )
		{
			int idx = FindLayerIdx( pkd, car_layers, finder_data );

			if ( idx >= 0 )
			{
				return car_layers[ idx ].graphic.texture;
			}
			else
			{
				return m_invisible_texture.texture;
			}
		}

		private void set_pinstriping( PaintKitDefinition pkd )
		{
			SpriteFinderData pinstripe = pkd.pinstripe;

			Color p1s = pkd.pinstripe1_start.GetColor();
			Color p1e = pkd.pinstripe1_end.GetColor();
			Color p2s = pkd.pinstripe2_start.GetColor();
			Color p2e = pkd.pinstripe2_end.GetColor();
			Color p3s = pkd.pinstripe3_start.GetColor();
			Color p3e = pkd.pinstripe3_end.GetColor();

			m_texture_swapper.SetTexture( m_pinstriping.name, find_car_layer_detail_texture( pkd, m_pinstripes, pinstripe ) );

			bool layer_1_two_colors = false;
			bool layer_2_two_colors = false;
			bool layer_3_two_colors = false;

			int idx_of_pinstripe = FindPinstripeSpriteIdx( pkd, pinstripe );

			// If no pinstripe matches, all three layers stay single colour and the invisible
			// texture is used instead.
			if ( idx_of_pinstripe >= 0 )
			{
				layer_1_two_colors = ( GetColorLayersOfPinstripe( idx_of_pinstripe, 0 ) == 2 );
				layer_2_two_colors = ( GetColorLayersOfPinstripe( idx_of_pinstripe, 1 ) == 2 );
				layer_3_two_colors = ( GetColorLayersOfPinstripe( idx_of_pinstripe, 2 ) == 2 );
			}

			m_pinstriping_color_block.SetColor( "_PaintColor1_GradientStart", p1s );
			// When a layer is single colour, the gradient end is forced to black, so a stale end
			// colour from the definition never shows.
			m_pinstriping_color_block.SetColor( "_PaintColor1_GradientEnd", layer_1_two_colors == true ? p1e : Color.black );
			m_pinstriping_color_block.SetColor( "_PaintColor2_GradientStart", p2s );
			m_pinstriping_color_block.SetColor( "_PaintColor2_GradientEnd", layer_2_two_colors == true ? p2e : Color.black );
			m_pinstriping_color_block.SetColor( "_PaintColor3_GradientStart", p3s );
			m_pinstriping_color_block.SetColor( "_PaintColor3_GradientEnd", layer_3_two_colors == true ? p3e : Color.black );
			m_pinstriping_mesh.SetPropertyBlock( m_pinstriping_color_block );
		}

		private void set_numbers( CareerCarNumberId number, MaterialPropertyBlock car_number_color_block )
		{
			m_texture_swapper.SetTexture( m_desired_decal_set.m_number_sprite.name, GSProxy.gameState.GetGameDataProvider().careerCarNumberList.GetById( number ).numTexture.texture );

			for ( int i = 0; i < m_desired_decal_set.m_number_mesh_renderers.Length; i++ )
			{
				m_desired_decal_set.m_number_mesh_renderers[ i ].SetPropertyBlock( car_number_color_block );
			}
		}

		#region Data Parsing Stuff
		static private bool should_ignore_this_layer( string[] sub_strings )
		{
			//to ignore whole "WrapProgressBarColumns" layer which is samples of greyscale with white numbers
			if ( sub_strings[ LAYER_PARAM ].ToLower() == "wrap" )
			{
				return true;
			}

			return false;
		}

		static private int get_make_from_string( string car_make )
		{
			string[] make = { "Ford", "Chevy", "Toyota" };

			for ( int i = 0; i < make.Length; i++ )
			{
				if ( make[ i ].ToLower() == car_make.ToLower() )
				{
					// The index is cast to CarModel, so this order must match the enum values.
					return i;
				}
			}

			return -1;
		}

		static private LeagueType get_league_from_string( string league )
		{
			if ( league == "cup" )
			{
				return LeagueType.CUP;
			}
			else if ( league == "truck" )
			{
				return LeagueType.TRUCK;
			}
			else if ( league == "xfin" )
			{
				return LeagueType.XFINITY;
			}

			// An unknown league gives MAX, but only names that passed string_matches_league get
			// this far.
			return LeagueType.MAX;
		}

		static private bool string_matches_league( string league_param, LeagueType[] league )
		{
			for ( int i = 0; i < league.Length; i++ )
			{
				if ( league_param == "cup" && league[ i ] == LeagueType.CUP )
				{
					return true;
				}
				else if ( league_param == "truck" && league[ i ] == LeagueType.TRUCK )
				{
					return true;
				}
				else if ( league_param == "xfin" && league[ i ] == LeagueType.XFINITY )
				{
					return true;
				}
			}

			return false;
		}

		static private bool make_matches_make_list( int make, CarModel[] car_model )
		{
			for ( int i = 0; i < car_model.Length; i++ )
			{
				if ( make == (int)car_model[ i ] )
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Cache Car Texture Stuff
		//https://docs.unity3d.com/ScriptReference/Texture2D.GetRawTextureData.html & https://docs.unity3d.com/ScriptReference/Texture2D.LoadRawTextureData.html
		//add '.dat' to end of filename when saving to disk or trying to access off disk
		static private string get_cache_filename( byte[] our_hash )
		{
			IPlatformTemporaryStorage temp_storage = PlatformProxy.platformFeatures.GetTemporaryStorage();

			if ( temp_storage == null )
			{
				return null;
			}

			string temp_dir = temp_storage.GetSubdir( "paintjobs" );

			if ( temp_dir == null )
			{
				return null;
			}

			// The file name is "paint" followed by the decimal value of each hash byte, then
			// ".dat". Bytes are not padded, so for example bytes 1,23 and 12,3 both give
			// "paint123". Returns null when there is no temporary storage, and then callers skip
			// the cache.
			string filename = Path.Combine( temp_dir, ( "paint" ) );

			//create a unique filename based off of the hash we passed in
			for ( int i = 0; i < our_hash.Length; i++ )
			{
				filename = filename + our_hash[ i ];
			}

			filename = filename + ".dat";

			return filename;
		}

		static private void save_to_cache( string filename, byte[] data_to_save )
		{
			File.WriteAllBytes( filename, data_to_save );
		}

		static private bool does_file_exist_in_cache( string filename )
		{
			return File.Exists( filename );
		}

		static private byte[] load_file_from_cache( string filename )
		{
			return File.ReadAllBytes( filename );
		}
		#endregion
	}
}
