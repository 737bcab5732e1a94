/*
 * Singleton that builds animated character GameObjects through a CharacterLoader, attaches an
 * instance behaviour, and applies materials, hair visibility and blendshapes from a
 * CharacterState. Race drivers come from the global CarList: each player's persona supplies an
 * IDriverVictoryInfo. That is either a custom driver carrying its own CharacterState or a preset
 * that create_driver_character_state turns into one. Star drivers skip the state-based
 * customisation and are configured by the loader instead. Most static members forward to the
 * instance's loader, so CleanUp, which nulls it, has to come after all other use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;

namespace DORNEMEX.CharacterManager
{
	public class CharacterManager : Singleton<CharacterManager>, ICharacterInstanceManager
	{
		CharacterLoader m_character_loader = null;
		
		public CharacterManager() 
		{
			m_character_loader = new CharacterLoader();
		}
		
		public IEnumerator CleanUp()
		{
			// Waits for the assets to be released before dropping the loader and destroying the
			// singleton.
			yield return m_character_loader.ReleaseAssets( true );
			
			m_character_loader = null;
			
			Destroy();
		}	
		
		public static bool IsReadyToProvideAssets()
		{
			return Instance.m_character_loader.IsReady();
		}
		
		public static IEnumerator SetupForEdit()
		{
			yield return Instance.m_character_loader.SetupForEdit();
		}
		
		public static void SaveCharacterAssets( CharacterState character_state )
		{
			Instance.m_character_loader.SaveCharacterAssets( character_state );
		}
		
		public static IEnumerator SetupForDriverDisplay()
		{
			CarList car_list = CarList.GetGlobal();
			int player_cnt = car_list.CountPlayers();
			
			// Sets players up one at a time, each waiting for the previous player's coroutine to
			// finish.
			for( int i = 0; i < player_cnt; i++ )
			{	
				IDriverVictoryInfo dvi = get_driver_victory_info( i );
				
				yield return Instance.m_character_loader.SetUpForDriverDisplay( 
					create_driver_character_state( dvi ),
					dvi
				);
			}
		}

		public static ICharacterEditInstance CreateEditCharacter( CharacterState character_state )
		{
			// The editor character always uses player slot 0 and is never a star.
			GameObject character = Instance.m_character_loader.MakeAnimCharacter( 0, (Gender)character_state.Gender, CharacterType.CT_EDITOR, false );
		
			//Now add the CharacterInstance behavior
			CharacterEditInstance edit_behavior = character.AddComponent< CharacterEditInstance >();
				
			//Set the material manager
			MaterialManager< SkinnedMeshRenderer > material_manager = new MaterialManager< SkinnedMeshRenderer >( character );
		
			edit_behavior.SetMaterialManager( material_manager );
							
			GameObject head				= Instance.m_character_loader.FindHead( character );
			GameObject[] hairs			= Instance.m_character_loader.FindHairs( character );
			GameObject body				= Instance.m_character_loader.FindBody( character );
			GameObject hat				= Instance.m_character_loader.FindCustomDriverHat( character );		
			GameObject generic_hat		= Instance.m_character_loader.FindGenericDriverHat( character );	

			// The editor shows only the custom hat, so the generic one is hidden.
			generic_hat.SetActive( false );
			
			edit_behavior.SetEditInstanceManager( Instance );

			edit_behavior.SetHead( head );
			edit_behavior.SetHair( hairs );
			edit_behavior.SetBody( body );
			edit_behavior.SetHat( hat );
			
			UpdateCharacterParams ucp = new UpdateCharacterParams();
			ucp.characterState = character_state;
			ucp.materialManager = material_manager;
			ucp.head = head;
			ucp.hair = hairs;
			ucp.hat = hat;
			ucp.body = body;
			
			Instance.update_character( ucp );
		
			return edit_behavior;
		}
		
		public static bool PlayerIsStarDriver( int player_idx )
		{
			IDriverVictoryInfo dvi = get_driver_victory_info( player_idx );
		
			return dvi.useDriver;
		}
			
		public static ICharacterInstance CreateCharacter( CharacterType character_type, int player_idx )
		{	
			bool is_star = false;
			
			IDriverVictoryInfo dvi = get_driver_victory_info( player_idx );
			CharacterState character_state = create_driver_character_state( dvi );
		
			is_star = dvi.useDriver;
			
			// Custom drivers carry their own state and materials; presets get extra
			// driver-specific setup further down.
			bool is_custom_driver = (dvi is CustomDriverVictoryInfo);
			
			GameObject character = Instance.m_character_loader.MakeAnimCharacter( player_idx, (Gender)character_state.Gender, character_type, is_star );
			
			//Now add the CharacterInstance behavior
			CharacterInstance running_behavior = character.AddComponent< CharacterInstance >();
			
			running_behavior.SetIsStar( is_star );
			
			//Set the material manager
			MaterialManager< SkinnedMeshRenderer > material_manager = new MaterialManager< SkinnedMeshRenderer >( character );
			running_behavior.SetMaterialManager( material_manager );
			
			if( !is_star )
			{
				GameObject head				= Instance.m_character_loader.FindHead( character );
				GameObject[] hairs			= Instance.m_character_loader.FindHairs( character );
				GameObject body				= Instance.m_character_loader.FindBody( character );
				GameObject generic_hat		= Instance.m_character_loader.FindGenericDriverHat( character );
				GameObject custom_hat		= Instance.m_character_loader.FindCustomDriverHat( character );							

				// Exactly one hat stays visible: the custom hat for custom drivers, the generic
				// hat otherwise. This same object is the one blendshapes are applied to.
				GameObject hat = is_custom_driver ? custom_hat : generic_hat;
				
				if( is_custom_driver )
				{
					generic_hat.SetActive( false );
				}
				else
				{
					custom_hat.SetActive( false );
				}
				
				UpdateCharacterParams ucp = new UpdateCharacterParams();
				ucp.characterState = character_state;
				ucp.materialManager = material_manager;
				ucp.head = head;
				ucp.hair = hairs;
				ucp.body = body;
				ucp.hat = hat;
				
				Instance.update_character( ucp );
				
				if( !is_custom_driver ) //the custom drivers will have use their own mats - that avoids some loading delays
				{
					// Runs after update_character so its face and eyebrow swaps, hair hiding and
					// scaling override what the character state set.
					Instance.setup_driver_character_mats( material_manager, get_driver_victory_info( player_idx ), character, hairs );
				}
			}
			else
			{
				// Stars skip update_character entirely; the loader applies their look.
				Instance.m_character_loader.ConfigureStarDriver( character, dvi, material_manager, player_idx );
			}
			
			return running_behavior;
		}
		
		private static CharacterState create_driver_character_state( IDriverVictoryInfo dvi )
		{
			if( dvi is CustomDriverVictoryInfo )
			{
				CustomDriverVictoryInfo cdvi = dvi as CustomDriverVictoryInfo;
				return cdvi.characterState;
			}
			
			// Uses the same 28 head and 2 body blendshape slots as the default character. Fields
			// not set below keep their defaults of 0.
			CharacterState rchoice = new CharacterState( 28, 2 );
		
			if( dvi.useEyebrow )
			{
				rchoice.EyebrowStyleIdx = dvi.eyebrowStyleIdx;
				rchoice.EyebrowColorIdx = dvi.eyebrowColorIdx;
			}
		
			if( dvi.useFacialHair )
			{
				rchoice.FacialHairStyleIdx = dvi.facialHairStyleIdx;
				rchoice.FacialHairColorIdx = dvi.facialHairColorIdx;
			}
			else
			{
				// Presets without facial hair still get explicit indices instead of the field
				// defaults.
				rchoice.FacialHairStyleIdx = 4;
				rchoice.FacialHairColorIdx = 0;
			}
			
			if( dvi.useHair )
			{
				rchoice.HairStyleIdx = dvi.hairStyleIdx;
				rchoice.HairColorIdx = dvi.hairColorIdx;
			}
			
			if( dvi.useSkin )
			{
				rchoice.SkinMatIdx = dvi.skinMatIdx;
			}
			
			rchoice.EyeMatIdx = dvi.eyeMatIdx;
			rchoice.Gender = (int)dvi.gender;
			
			// Only one body blendshape is set. blendshapeBodyIdx must be 0 or 1 to fit the
			// two-entry array.
			rchoice.BodyBlendshapeVals[ dvi.blendshapeBodyIdx ] = dvi.blendshapeBodyVal;
			
			return rchoice;
		}
		
		private static IDriverVictoryInfo get_driver_victory_info( int player_idx )
		{	
			CarList car_list = CarList.GetGlobal();

			return car_list.GetPlayerCar( player_idx ).persona.driverVictoryInfo;
		}
		
		private void setup_driver_character_mats( MaterialManager< SkinnedMeshRenderer > mat_manager, IDriverVictoryInfo dvi, GameObject character, GameObject[] hair )
		{
			// Loads the material from the DriverFace category but puts it in the Face slot,
			// replacing the skin chosen from SkinMatIdx.
			if( dvi.useDriver )
			{
				Instance.update_material( mat_manager, 
					(int)dvi.gender, 
					MatCategories.DriverFace, 
					MatCategories.Face, 
					dvi.driverSkinIdx );
			}
			
			// Presets without their own eyebrow get DriverEyebrow material 0 in the Eyebrow slot.
			if( !dvi.useEyebrow )
			{
				Instance.update_material( mat_manager, 
					(int)dvi.gender, 
					MatCategories.DriverEyebrow, 
					MatCategories.Eyebrow, 
					0 );
			}
			
			// Hides every hair piece, including the one show_hair just turned on.
			if( !dvi.useHair )
			{
				for( int i = 0; i < hair.Length; ++i )
				{
					hair[i].SetActive( false );
				}
			}
			
			character.transform.localScale = dvi.scale;
		}
		
		public static int GetOptionCount( Gender gender, MatMainAndSubCategory category, int category_idx = -1 )
		{
			return Instance.m_character_loader.GetOptionCount( gender, category, category_idx );
		}
		
		private void update_character( UpdateCharacterParams ucp )
		{
			// Materials come first, then hair visibility, then blendshapes. Blendshapes are set on
			// every hair piece, whether shown or hidden.
			update_materials( ucp.characterState, ucp.materialManager );
			show_hair( ucp.characterState, ucp.hair );		
			apply_blendshapes( ucp );
		}
		
		private void update_materials( CharacterState character_state, MaterialManager<SkinnedMeshRenderer> material_manager )
		{	
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Body, 
				character_state.BodyMatIdx );
			
			update_material( material_manager,  
				character_state.Gender, 
				MatCategories.Eye, 
				character_state.EyeMatIdx );
			
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Eyebrow, 
				character_state.EyebrowStyleIdx, 
				character_state.EyebrowColorIdx );
			
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Eyelash, 
				character_state.EyelashMatIdx );
			
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Face, 
				character_state.SkinMatIdx );

			// Facial hair is swapped only when the gender has facial-hair style options; with a
			// count of 0 the slot is left alone.
			if( m_character_loader.GetOptionCount( (Gender)character_state.Gender, 
				MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE ) > 0)
			{
				update_material( material_manager,  
					character_state.Gender,
					MatCategories.FacialHair, 
					character_state.FacialHairStyleIdx, 
					character_state.FacialHairColorIdx ); 
			}
						
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Hair, 
				character_state.HairStyleIdx, 
				character_state.HairColorIdx );
			
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Hat, 
				character_state.HatMatIdx );
			
			update_material( material_manager, 
				character_state.Gender, 
				MatCategories.Teeth, 
				character_state.TeethMatIdx );
		}
		
		private void update_material( MaterialManager< SkinnedMeshRenderer > material_manager, int gender, MatCategories source_category, MatCategories target_category, int idx, int sub_idx = -1 ) 
		{
			// The material is built from the source category, and the slot name from the target
			// category and the main index. This lets a driver-specific material replace a general
			// slot. sub_idx affects only the material, not the slot name.
			Material new_mat = m_character_loader.MakeMaterial( source_category, (Gender)gender, idx, sub_idx );
			string new_cat = Instance.m_character_loader.MakeMaterialCategoryString( target_category, (Gender)gender, idx );
						
			material_manager.SwapMaterial( new_cat, new_mat );
		}
		
		private void update_material( MaterialManager< SkinnedMeshRenderer > material_manager, int gender, MatCategories category, int idx, int sub_idx = -1 ) 
		{
			update_material( material_manager, gender, category, category, idx, sub_idx ); 
		}
		
		/* hair is all split by pieces */
		private void show_hair( CharacterState character_state, GameObject [] hair ) 
		{
			for( int i = 0; i < hair.Length; ++i )
			{
				hair[i].SetActive(false);
			}
				
			// Exactly one piece stays active. HairStyleIdx must be a valid index into the hair
			// pieces found on the character.
			hair[character_state.HairStyleIdx].SetActive( true );
		}
		
		private void apply_blendshapes( UpdateCharacterParams ucp )
		{
			SkinnedMeshRenderer head_skinned_mesh_render = ucp.head.GetComponent< SkinnedMeshRenderer >();
			
			// Each state array must have at least as many entries as the matching mesh has
			// blendshapes. The head reads BlendshapeVals, and every hair piece shares
			// HairBlendshapeVals.
			for( int i = 0; i < head_skinned_mesh_render.sharedMesh.blendShapeCount; i++ )
			{
				head_skinned_mesh_render.SetBlendShapeWeight( i, ucp.characterState.BlendshapeVals[ i ] );
			}
			
			for( int i = 0; i < ucp.hair.Length; ++i )
			{
				SkinnedMeshRenderer hair_skinned_mesh_renderer = ucp.hair[ i ].GetComponent< SkinnedMeshRenderer >();
				
				for( int j = 0; j < hair_skinned_mesh_renderer.sharedMesh.blendShapeCount; j++ )
				{
					hair_skinned_mesh_renderer.SetBlendShapeWeight( j, ucp.characterState.HairBlendshapeVals[ j ] );	
				}
			}
			
			// A hat is required here, while the body is optional and is skipped when null.
			SkinnedMeshRenderer hat_skinned_mesh_render = ucp.hat.GetComponent< SkinnedMeshRenderer >();
			
			for( int i = 0; i < hat_skinned_mesh_render.sharedMesh.blendShapeCount; i++ )
			{
				hat_skinned_mesh_render.SetBlendShapeWeight( i, ucp.characterState.HatBlendshapeVals[ i ] );
			}
			
			if( ucp.body != null )
			{
				SkinnedMeshRenderer body_skinned_mesh_render = ucp.body.GetComponent< SkinnedMeshRenderer >();
			
				for( int i = 0; i < body_skinned_mesh_render.sharedMesh.blendShapeCount; i++ )
				{
					body_skinned_mesh_render.SetBlendShapeWeight( i, ucp.characterState.BodyBlendshapeVals[ i ] );
				}
			}
		}
		
		/// <summary>
		/// Makes update_character available to CharacterEditInstance objects through the manager
		/// interface passed to them by SetEditInstanceManager.
		/// </summary>
		void ICharacterInstanceManager.UpdateCharacter( UpdateCharacterParams ucp )
		{
			update_character( ucp );
		}	
	}
}
