/*
 * Loads the character asset bundle, sorts its materials into per-category providers, and builds
 * animated characters from template prefabs with the matching animator controller and materials.
 * Each set-up coroutine loads the bundle first and clears IsReady until it finishes. The display
 * and driver set-ups then copy the chosen materials into saved arrays, so they outlive the release
 * of the bundle assets. After release the providers are gone, and MakeMaterial, GetOptionCount and
 * MakeAnimCharacter fall back to the saved copies and the saved template. Star drivers are kept
 * per player in a list and configured by swapping materials, setting one head blend shape and
 * setting the root scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.CharacterManager
{
	/// <summary>
	/// Callers poll IsReady after starting a set-up coroutine; it turns true only after the whole
	/// set-up has run, including any release it does.
	/// </summary>
	public class CharacterLoader
	{
		/// <summary>
		/// The single bundle read by cr_load_assets; it is unloaded again at the end of that
		/// coroutine, so every asset is first pulled into m_bundle_assets.
		/// </summary>
		const string BUNDLE_NAME = "charactercreator.rab";
		const string LOADER_NAME = "CharacterLoader";
		/// <summary>
		/// Template prefab names are this prefix plus the Gender enum name, e.g. M_AnimCharacter_M
		/// and M_AnimCharacter_F; get_bundle_asset looks them up by exact name.
		/// </summary>
		const string ANIM_CHAR_NAME = "M_AnimCharacter_";
		const string ANIM_STAR_NAME = "M_AnimCharacterStar_";
		const string ANIM_CONTROLLER_EDIT_NAME = "C_CharacterCreator_";
		const string ANIM_CONTROLLER_HOME_NAME = "C_CareerScreen_";
		/// <summary>
		/// The male victory controller uses this name as it stands, and the female one appends
		/// Female.
		/// </summary>
		const string ANIM_CONTROLLER_VICTORY_NAME = "C_Victory_celebrateGenericLoop";
		/// <summary>
		/// Every object in each template prefab is moved to this layer, the highest of Unity's 32
		/// layers.
		/// </summary>
		const int CHAR_LAYER = 31;
		/// <summary>
		/// Sizes both the provider array and the saved-material array; both are indexed by
		/// (int)MatCategories, so categories cast from 0 to 10 each get a slot.
		/// </summary>
		const int MAT_CATEGORY_COUNT = 11;

		/// <summary>
		/// Cleared at the start of every public set-up and set only after its inner coroutine has
		/// finished.
		/// </summary>
		bool m_is_ready = false;
		
		/// <summary>
		/// Copies made with Material.Instantiate by store_saved_character_assets_helper, one slot
		/// per category; MakeMaterial reads from it once m_mat_providers is null.
		/// </summary>
		Material[] m_saved_character_materials = null;
		
		/// <summary>
		/// One provider per category, built in cr_load_assets and set to null at the end of
		/// release_assets; whether it is null decides between the bundle lookup and the saved array
		/// in MakeMaterial and GetOptionCount.
		/// </summary>
		MaterialProvider[] m_mat_providers = null;
		// Maps star driver count to "driver" material asset name.
		readonly string[] DRIVER_ASSET_NAMES = { "DanicaPatrick", "JimmieJohnson", "BradKeselowski", "JoeyLogano",
													"ChaseElliott", "DaleEarnhardtJr", "KyleBusch", "KaseyKahne",
													"MattKenseth", "MartinTruexJr", "KevinHarvick", "KurtBusch",
													"DennyHamlin", "KyleLarson", "RyanBlaney"};
		// Kept as a member variable so GC doesn't tear it down.
		Dictionary<string, Material> m_star_driver_mats = null;
		
		// These will be destroyed after the prefab is
		// instantiated.
		GameObject m_anim_char_female = null;
		/// <summary>
		/// When a character's assets are saved, the template for its gender moves to
		/// m_saved_anim_character and its field is nulled, so release_assets does not destroy it; a
		/// template still set is destroyed there.
		/// </summary>
		GameObject m_anim_char_male = null;
		/// <summary>
		/// Star templates are only nulled by release_assets, not destroyed; each SavedStarDriver
		/// keeps its own reference in Prefab.
		/// </summary>
		GameObject m_star_driver_female = null;
		GameObject m_star_driver_male = null;
		
		// Intermediate references to bundle assets. Should all 
		// get nulled at the end of the loading part.
		UnityEngine.Object[] m_bundle_assets = null;
		
		// For saving the initial anim char after it gets destroyed.
		GameObject m_saved_anim_character = null;

		/// <summary>
		/// The material copies for one star driver plus the template prefab it is built from; the
		/// materials are instances made in store_star_driver_assets, so they stay valid after the
		/// bundle materials are destroyed.
		/// </summary>
		class SavedStarDriver
		{
			public Material EyeMat;
			public Material SkinMat;
			public Material TeethMat;
			public Material FaceMat;
			public Material HairMat;
			public Material BodyMat;
			public GameObject Prefab;
			
			/// <summary>
			/// Called only from release_assets when saved assets are included; the prefab is a
			/// bundle asset, so it is destroyed with allowDestroyingAssets set to true.
			/// </summary>
			public void Destroy()
			{
				Material.DestroyImmediate(EyeMat);
				Material.DestroyImmediate(FaceMat);
				Material.DestroyImmediate(SkinMat);
				Material.DestroyImmediate(TeethMat);
				Material.DestroyImmediate(HairMat);
				Material.DestroyImmediate(BodyMat);
				Material.DestroyImmediate(Prefab, true);
			}
		}
		/// <summary>
		/// Grows by one entry on each driver display set-up, so indices follow the order of
		/// storing, and get_star_driver_idx maps player indices onto them; created lazily and set
		/// to null when saved assets are released.
		/// </summary>
		List<SavedStarDriver> m_saved_star_drivers = null;
		
		// Animator controllers are cached after loading.
		RuntimeAnimatorController m_anim_controller_edit_male = null;
		RuntimeAnimatorController m_anim_controller_edit_female = null;
		
		RuntimeAnimatorController m_anim_controller_home_male = null;
		RuntimeAnimatorController m_anim_controller_home_female = null;
		
		RuntimeAnimatorController m_anim_controller_victory_female = null;
		RuntimeAnimatorController m_anim_controller_victory_male = null;

		public bool IsReady()
		{
			return m_is_ready;
		}

		/// <summary>
		/// Runs only the bundle load and leaves the providers in place for editing; nothing is
		/// released until ReleaseAssets is called.
		/// </summary>
		public IEnumerator SetupForEdit()
		{
			m_is_ready = false;
			yield return cr_setup_for_edit();
        }
		
		/// <summary>
		/// Loads the bundle and saves copies of the materials chosen in character_state; the
		/// providers stay loaded afterwards.
		/// </summary>
		public IEnumerator SetUpForDisplay(CharacterState character_state)
		{
			m_is_ready = false;
			yield return cr_setup_for_display(character_state);
		}
		
		/// <summary>
		/// By the time this finishes the bundle assets have already been released, so only the
		/// saved star driver or saved character data remain usable.
		/// </summary>
		public IEnumerator SetUpForDriverDisplay(CharacterState character_state, IDriverVictoryInfo driver_victory_info)
		{
			m_is_ready = false;
			yield return cr_setup_for_driver_display(character_state, driver_victory_info);
		}
		
		/// <summary>
		/// Needs the providers still loaded, since the saved copies are made from MakeMaterial
		/// results.
		/// </summary>
		public void SaveCharacterAssets(CharacterState character_state)
		{
			store_saved_character_assets(character_state);
		}
		
		/// <summary>
		/// The int gender is cast straight to Gender, so it must hold a valid enum value; the
		/// int-typed CharacterState.Gender reaches MakeMaterial through this overload.
		/// </summary>
		public Material MakeMaterial(MatCategories c, int gender, int idx, int sub_idx = -1)
		{
			return MakeMaterial(c, (Gender)gender, idx, sub_idx);
		}

		/// <summary>
		/// Makes the material.
		/// </summary>
		/// <returns>The material.</returns>
		/// <param name="category">Category.</param>
		/// <param name="gender">Gender.</param>
		/// <param name="idx">Index.</param>
		/// <param name="sub_idx">Sub index.</param>
		/// <remarks>The calling method needs to Destroy this original material.</remarks>
		public Material MakeMaterial(MatCategories category, Gender gender, int idx, int sub_idx = -1)
		{
			Material m = null;
			// Checked before either lookup, so female facial hair is null in both the edit path
			// and the load path.
			if (
				gender == Gender.F &&
				category == MatCategories.FacialHair
			)
			{
				// Female faces don't have facial hair
				return null;
			}

			// Providers are null before the first load and after release_assets; then the saved
			// copy for the category is returned regardless of gender, idx and sub_idx, and it is
			// null if that slot was never filled.
			if (m_mat_providers == null)
			{
				// Load case (loads from saved materials)... Assumes that the material categories match the saved lighting materials array.
				m = m_saved_character_materials[(int)category];
			}
			else
			{
				// Editing
				m = m_mat_providers[(int)category].FindMaterial(category, gender, idx, sub_idx);
			}
			return m;
		}

		/// <summary>
		/// Needs at least one stored star driver. Swaps six materials, then for each direct child
		/// whose name contains _Head sets at most one blend shape to full weight (100), and finally
		/// applies info.scale to the root.
		/// </summary>
		public void ConfigureStarDriver(GameObject character, IDriverVictoryInfo info, MaterialManager<SkinnedMeshRenderer> mm, int player_idx)
		{
			// Swap out the materials.
			int star_driver_idx = get_star_driver_idx(player_idx);
			// The index is clamped to the last stored driver, so a player without an entry of
			// their own reuses the latest one.
			Material lmat = m_saved_star_drivers[star_driver_idx].EyeMat;
			mm.SwapMaterial("L_Eye", lmat);
			lmat = m_saved_star_drivers[star_driver_idx].SkinMat;
			mm.SwapMaterial("L_Face", lmat);
			lmat = m_saved_star_drivers[star_driver_idx].TeethMat;
			mm.SwapMaterial("L_Teeth", lmat);
			lmat = m_saved_star_drivers[star_driver_idx].HairMat;
			mm.SwapMaterial("L_Hair", lmat);
			lmat = m_saved_star_drivers[star_driver_idx].BodyMat;
			mm.SwapMaterial("L_Body", lmat);
			lmat = m_saved_star_drivers[star_driver_idx].FaceMat;
			mm.SwapMaterial("L_DriverFace_", lmat);
			
			Transform save_parent = character.transform;
			int num_children = save_parent.childCount;
			// Only direct children are checked; heads deeper in the hierarchy are not reached.
			for(int i = 0; i < num_children; ++i)
			{
				GameObject child = save_parent.GetChild(i).gameObject;
				if(child.name.Contains("_Head"))
				{
					SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();
					Mesh mesh = smr.sharedMesh;
					int driver_index = get_star_driver_blend_shape(info, mesh);
					if(driver_index >= 0)
						smr.SetBlendShapeWeight(driver_index, 100.0f);
				}
			}
			save_parent.localScale = info.scale;
		}
		
		/// <summary>
		/// Returns the first blend shape whose name ends with the driver asset name, or -1 when
		/// none matches; -1 makes ConfigureStarDriver leave the weights alone.
		/// </summary>
		int get_star_driver_blend_shape(IDriverVictoryInfo info, Mesh mesh)
		{
			// One driver asset name always gets -1, so no blend shape is set for it.
			if(info.starDriverAssetName == "JimmieJohnson")
				return -1;
			string driver_name = info.starDriverAssetName;
			
			int num_blend_shapes = mesh.blendShapeCount;
			for(int i = 0; i < num_blend_shapes; ++i)
			{
				string shape_name = mesh.GetBlendShapeName(i);
				if(shape_name.EndsWith(driver_name))
					return i;
			}
			
			return -1;
		}

		/// <summary>
		/// Clones a template with GameObject.Instantiate, resets position, rotation and scale, and
		/// assigns the controller for gender and type. The template must carry an Animator, and
		/// player_idx is only read for star drivers.
		/// </summary>
		public GameObject MakeAnimCharacter(int player_idx, Gender gender, CharacterType t = CharacterType.CT_EDITOR, bool is_star = false)
		{
			GameObject anim_char;
			if(!is_star)
			{
				// A null field means the template was moved to m_saved_anim_character by
				// store_saved_character_assets_helper or destroyed by release_assets.
				anim_char = (gender == Gender.F) ? m_anim_char_female : m_anim_char_male;
				if(anim_char == null)
				{
					// Must be a Load.
					anim_char = m_saved_anim_character;
				}
			}
			else
			{
				int star_driver_idx = get_star_driver_idx(player_idx);
				// A stored driver's own prefab wins; the gender template is used only if that list
				// entry is null.
				anim_char = m_saved_star_drivers[star_driver_idx] != null
					? m_saved_star_drivers[star_driver_idx].Prefab
					: (gender == Gender.F) ? m_star_driver_female : m_star_driver_male;
			}
			GameObject go = GameObject.Instantiate<GameObject>(anim_char);
			
			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			Animator animator = go.GetComponent<Animator>();
			// CT_MOCAP or an unlisted type gives a null controller.
			RuntimeAnimatorController ac = get_animator_controller(gender, t);
			animator.runtimeAnimatorController = ac;

			return go;
		}
		
		public GameObject MakeMocapCharacter()
		{
			return null;
		}

		/// <summary>
		/// A negative style_idx counts styles for the gender; zero or more counts the variants of
		/// that one style. Example: with L_Hair_M_03_A and L_Hair_M_03_B present, style 3 gives 2.
		/// </summary>
		public int GetOptionCount(Gender gender, MatMainAndSubCategory category, int style_idx = -1)
		{
			if (m_mat_providers == null)
			{
				// Assume all option counts are 1 for load case.
				return 1;
			}

			// Colour and style sub-categories map to the same material category, so both ask the
			// same provider.
			MatCategories cat = main_and_sub_to_mat_cat(category);
			int count = m_mat_providers[(int)cat].CountMaterials(cat, gender, style_idx);
			return count;
		}

		/// <summary>
		/// Returns the first direct child whose name contains M_Head, or null.
		/// </summary>
		public GameObject FindHead(GameObject character)
		{
			return find_named_object(character, "M_Head");
		}

		public GameObject FindBody(GameObject character)
		{
			return find_named_object(character, "M_Body");
		}
		
		public GameObject FindGenericDriverHat(GameObject character)
		{
			return find_named_object(character, "Cap_geo");
		}
		/// <summary>
		/// The Hats child must exist, since its children are searched without a null check.
		/// </summary>
		public GameObject FindCustomDriverHat(GameObject character)
		{
			GameObject hats = find_named_object(character, "Hats");
			return find_named_object(hats, "M_Hat");
		}

		/// <summary>
		/// Requires a direct child named exactly Hair and returns that child's direct children in
		/// order; nested objects are not included.
		/// </summary>
		public GameObject[] FindHairs(GameObject character)
		{
			GameObject[] hairs = null;

			GameObject hair_group = null;
			for (int i = 0; i < character.transform.childCount; i++)
			{
				GameObject g = character.transform.GetChild(i).gameObject;
				if (g.name == "Hair")
				{
					hair_group = g;
					break;
				}
			}

			int num_hairs = hair_group.transform.childCount;
			hairs = new GameObject[num_hairs];
			for (int i = 0; i < num_hairs; i++)
			{
				GameObject g = hair_group.transform.GetChild(i).gameObject;
				hairs[i] = g;
			}

			return hairs;
		}

		/// <summary>
		/// Only Hair gets the gendered prefix; every other category gets the bare one. Example:
		/// Hair and F give L_Hair_F_, and Eye gives L_Eye_.
		/// </summary>
		public string MakeMaterialCategoryString(MatCategories c, Gender g, int idx)
		{
			if (c == MatCategories.Hair)
				return MaterialProvider.MakeMaterialNamePrefixWithGender(c, g);

			return MaterialProvider.MakeMaterialNamePrefix(c);
		}
		
		/// <summary>
		/// With including_saved_assets false the saved copies survive; with true every saved
		/// material, the saved template and each star driver are destroyed too.
		/// </summary>
		public IEnumerator ReleaseAssets(bool including_saved_assets)
		{
			yield return release_assets(including_saved_assets);
		}

		IEnumerator cr_setup_for_edit()
		{
			yield return DORNEMEXCoroutine<int>.Start(LOADER_NAME + ".cr_setup_for_edit", cr_load_assets()).theCoroutine;
			
			// Finished.
			m_is_ready = true;
		}
		
		IEnumerator cr_setup_for_display(CharacterState cs)
		{
			// 1. Load everything first.
			yield return DORNEMEXCoroutine<int>.Start(LOADER_NAME + ".cr_setup_for_display", cr_load_assets()).theCoroutine;
			
			// 2. Store the correct saved materials/assets as the normal (edit)
			// materials/assets based on the selection coming in since they're
			// lazy-initialized when tapping Save.
			store_saved_character_assets(cs);
			
			// Finished.
			m_is_ready = true;
		}
		
		/// <summary>
		/// Unlike the other set-ups it ends with release_assets(false), so IsReady turns true only
		/// after the providers and bundle references are gone.
		/// </summary>
		IEnumerator cr_setup_for_driver_display(CharacterState cs, IDriverVictoryInfo dvi)
		{
			// 1. Load everything first.
			yield return DORNEMEXCoroutine<int>.Start(LOADER_NAME + ".cr_setup_for_driver_display", cr_load_assets()).theCoroutine;
			
			// 2. Store the correct saved materials/assets as the normal (edit)
			// materials/assets based on the selection coming in since they're
			// lazy-initialized when tapping Save.
			yield return store_driver_assets(cs, dvi);
			
			// Finished.
			m_is_ready = true;
		}
		
		/// <summary>
		/// This method MUST contain all assets that might possibly be used in edit/load/driver_display.
		/// </summary>
		/// <returns></returns>
		IEnumerator cr_load_assets()
		{
			// Yielding on the load first means the bundle is open before its assets are requested.
			yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);
			
			AssetBundleRequest req = AssetBundleManager.GetAssetsFromBundleAsync<UnityEngine.Object>(BUNDLE_NAME);
			yield return req;
			
			// Every asset of the bundle is kept here, and all later lookups search this array by
			// name.
			m_bundle_assets = req.allAssets;
			
			// Make the material providers out of the materials based on category.
			m_mat_providers = new MaterialProvider[MAT_CATEGORY_COUNT];
			// Provider i holds the materials whose names contain the prefix of category i.
			for (int i = 0; i < MAT_CATEGORY_COUNT; ++i)
			{
				m_mat_providers[i] = make_material_provider((MatCategories)i);
			}
			
			// Save these anim chars.
			m_anim_char_male = get_bundle_asset(ANIM_CHAR_NAME + Gender.M.ToString()) as GameObject;
			// get_bundle_asset returns null when no asset has the exact name, and the layer call
			// needs an object, so each template must be in the bundle.
			add_self_and_children_to_character_layer(m_anim_char_male);
			
			m_anim_char_female = get_bundle_asset(ANIM_CHAR_NAME + Gender.F.ToString()) as GameObject;
			add_self_and_children_to_character_layer(m_anim_char_female);

			m_star_driver_male = get_bundle_asset(ANIM_STAR_NAME + Gender.M.ToString()) as GameObject;
			add_self_and_children_to_character_layer(m_star_driver_male);
			
			m_star_driver_female = get_bundle_asset(ANIM_STAR_NAME + Gender.F.ToString()) as GameObject;
			add_self_and_children_to_character_layer(m_star_driver_female);
			
			m_anim_controller_edit_female = get_bundle_asset(ANIM_CONTROLLER_EDIT_NAME + Gender.F.ToString()) as RuntimeAnimatorController;
			m_anim_controller_edit_male = get_bundle_asset(ANIM_CONTROLLER_EDIT_NAME + Gender.M.ToString()) as RuntimeAnimatorController;
			
			m_anim_controller_home_female = get_bundle_asset(ANIM_CONTROLLER_HOME_NAME + Gender.F.ToString()) as RuntimeAnimatorController;
			m_anim_controller_home_male = get_bundle_asset(ANIM_CONTROLLER_HOME_NAME + Gender.M.ToString()) as RuntimeAnimatorController;
			
			// Victory won't really be persistent.
			m_anim_controller_victory_female = get_bundle_asset(ANIM_CONTROLLER_VICTORY_NAME + "Female") as RuntimeAnimatorController;
			m_anim_controller_victory_male = get_bundle_asset(ANIM_CONTROLLER_VICTORY_NAME) as RuntimeAnimatorController;
			
			// Face materials are looked up once per driver name while m_bundle_assets is still
			// set, and store_star_driver_assets later clones from this map; Dictionary.Add throws
			// on a duplicate, so the names must be distinct.
			m_star_driver_mats = new Dictionary<string, Material>();
			for(int i = 0; i < DRIVER_ASSET_NAMES.Length; ++i)
			{
				string dan = DRIVER_ASSET_NAMES[i];
				Material drive_mat = get_star_driver_face_material(dan);
				m_star_driver_mats.Add(dan, drive_mat);
			}
			
			// The fetched assets are still referenced from m_bundle_assets and the fields above
			// after this call.
			bool complete = AssetBundleManager.UnloadBundle(BUNDLE_NAME);
		}
		
		/// <summary>
		/// Colour and style of the same feature collapse to one category, and MSC_SKIN maps to
		/// Face; any other value gives MatCategories.MAX.
		/// </summary>
		MatCategories main_and_sub_to_mat_cat(MatMainAndSubCategory category)
		{
			switch (category)
			{
				case MatMainAndSubCategory.MSC_EYEBROW_COLOR:
					return MatCategories.Eyebrow;
				case MatMainAndSubCategory.MSC_EYEBROW_STYLE:
					return MatCategories.Eyebrow;
				case MatMainAndSubCategory.MSC_EYES:
					return MatCategories.Eye;
				case MatMainAndSubCategory.MSC_FACIAL_HAIR_COLOR:
					return MatCategories.FacialHair;
				case MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE:
					return MatCategories.FacialHair;
				case MatMainAndSubCategory.MSC_HAIR_COLOR:
					return MatCategories.Hair;
				case MatMainAndSubCategory.MSC_HAIR_STYLE:
					return MatCategories.Hair;
				case MatMainAndSubCategory.MSC_SKIN:
					return MatCategories.Face;
			}
			return MatCategories.MAX;
		}

		/// <summary>
		/// CT_ANIM uses the home controllers and CT_EDITOR the edit ones; CT_MOCAP and any unlisted
		/// type give null.
		/// </summary>
		RuntimeAnimatorController get_animator_controller(Gender g, CharacterType t)
		{
			switch (t)
			{
				case CharacterType.CT_ANIM:
					return (g == Gender.F) ? m_anim_controller_home_female: m_anim_controller_home_male;
				case CharacterType.CT_EDITOR:
					return (g == Gender.F) ? m_anim_controller_edit_female: m_anim_controller_edit_male;
				case CharacterType.CT_VICTORY:
					return (g == Gender.F) ? m_anim_controller_victory_female : m_anim_controller_victory_male;
				case CharacterType.CT_MOCAP:
					return null;
			}
			return null;
		}

		/// <summary>
		/// Searches direct children only, matching by substring and returning the first hit in
		/// child order, or null.
		/// </summary>
		GameObject find_named_object(GameObject character, string name)
		{
			for (int i = 0; i < character.transform.childCount; i++)
			{
				GameObject child = character.transform.GetChild(i).gameObject;
				if (child.name.Contains(name))
					return child;
			}
			return null;
		}
		
		MaterialProvider make_material_provider(MatCategories c)
		{
			MaterialProvider mp = new MaterialProvider();
			mp.SetMaterialList(get_bundle_materials_in_category(c));
			return mp;
		}
	
		/// <summary>
		/// Returns the first asset whose name starts with L_DriverFace_ and ends with driver_name;
		/// the cast uses as, so a match that is not a material gives null.
		/// </summary>
		Material get_star_driver_face_material(string driver_name)
		{
			for(int i = 0; i < m_bundle_assets.Length; ++i)
			{
				UnityEngine.Object obj = m_bundle_assets[i];
				if(obj.name.StartsWith("L_DriverFace_") && obj.name.EndsWith(driver_name))
				{
					return obj as Material;
				}
			}
			return null;
		}

		/// <summary>
		/// Exact, case-sensitive name match; the first such asset wins, and null is returned if
		/// none matches.
		/// </summary>
		UnityEngine.Object get_bundle_asset(string name)
		{
			for (int i = 0; i < m_bundle_assets.Length; ++i)
			{
				UnityEngine.Object uo = m_bundle_assets[i];
				if (uo.name == name)
				{
					return uo;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Collects bundle assets whose names contain the category prefix, leaving out any name
		/// containing REMAP. The explicit cast throws if a non-material asset matches, so only
		/// materials may carry these prefixes.
		/// </summary>
		Material[] get_bundle_materials_in_category(MatCategories c)
		{
			List<Material> list = new List<Material>();
			string category_str = MaterialProvider.MakeMaterialNamePrefix(c);
			for (int i = 0; i < m_bundle_assets.Length;  ++i)
			{
				UnityEngine.Object uo = m_bundle_assets[i];
				if (uo.name.Contains(category_str) && !uo.name.Contains("REMAP"))
				{
					list.Add((Material)uo);
				}
			}
			return list.ToArray();
		}

		void store_saved_character_assets(CharacterState c)
		{
			store_saved_character_assets_helper(c);
		}
		
		// Regular Editor states
		void store_saved_character_assets_helper(CharacterState c)
		{
			// Each call starts from a new array, so categories not filled below, such as
			// FacialHair for a female, start as null.
			m_saved_character_materials = new Material[MAT_CATEGORY_COUNT];
			MatCategories mc = MatCategories.Body;
			// Each slot holds a Material.Instantiate copy, so it survives the provider cleanup in
			// release_assets that destroys the bundle materials.
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.BodyMatIdx));
			mc = MatCategories.Eye;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.EyeMatIdx));
			mc = MatCategories.Eyebrow;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.EyebrowStyleIdx, c.EyebrowColorIdx));
			mc = MatCategories.Eyelash;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.EyelashMatIdx));
			// Only male characters get a facial hair copy; MakeMaterial would return null for a
			// female.
			if(c.Gender == (int)Gender.M)
			{
				mc = MatCategories.FacialHair;
				m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.FacialHairStyleIdx, c.FacialHairColorIdx));

			}
			mc = MatCategories.Hair;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.HairStyleIdx, c.HairColorIdx));
			mc = MatCategories.Hat;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.HatMatIdx));
			mc = MatCategories.Face;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.SkinMatIdx));
			mc = MatCategories.Teeth;
			m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, c.Gender, c.TeethMatIdx));
			
			// The gender's template moves into m_saved_anim_character and its field is nulled, so
			// release_assets destroys only the other template; if the field is already null, the
			// earlier saved template is kept.
			GameObject anim_char = (c.Gender == (int)Gender.F) ? m_anim_char_female : m_anim_char_male;
			if (anim_char != null)
				m_saved_anim_character = anim_char;
			if (c.Gender == (int)Gender.F)
				m_anim_char_female = null;
			else
				m_anim_char_male = null;
		}

		/// <summary>
		/// Must run while the providers and m_star_driver_mats are loaded. Teeth and body use index
		/// 0, and hair uses info.hairColorIdx as its index with sub-index 0 (suffix _A). The face
		/// is cloned from the map by starDriverAssetName, and the indexer throws if that name is
		/// not a key.
		/// </summary>
		void store_star_driver_assets(IDriverVictoryInfo info)
		{
			if(m_saved_star_drivers == null)
				m_saved_star_drivers = new List<SavedStarDriver>();

			Material driver_e_material = Material.Instantiate(MakeMaterial(
				MatCategories.Eye, info.gender, info.eyeMatIdx));
			Material driver_s_material = Material.Instantiate(MakeMaterial(
				MatCategories.Face, info.gender, info.skinMatIdx));
			Material driver_t_material = Material.Instantiate(MakeMaterial(
				MatCategories.Teeth, info.gender, 0));
			Material driver_h_material = Material.Instantiate(MakeMaterial(
				MatCategories.Hair, info.gender, info.hairColorIdx, 0));
			Material driver_b_material = Material.Instantiate(MakeMaterial(
				MatCategories.Body, info.gender, 0));
			Material driver_f_material = Material.Instantiate(m_star_driver_mats[info.starDriverAssetName]);
			
			
			SavedStarDriver ssd = new SavedStarDriver();
			ssd.EyeMat = driver_e_material;
			ssd.SkinMat = driver_s_material;
			ssd.TeethMat = driver_t_material;
			ssd.HairMat = driver_h_material;
			ssd.FaceMat = driver_f_material;
			ssd.BodyMat = driver_b_material;
			// The template reference is taken here, before release_assets nulls m_star_driver_male
			// and m_star_driver_female.
			ssd.Prefab = (info.gender == Gender.F) ? m_star_driver_female : m_star_driver_male;
			
			m_saved_star_drivers.Add(ssd);
		}
		
		/// <summary>
		/// A driver with useDriver false is stored like a regular character; either way the bundle
		/// assets are released afterwards, keeping the saved ones.
		/// </summary>
		IEnumerator store_driver_assets(CharacterState c, IDriverVictoryInfo dvi)
		{		
			if (!dvi.useDriver)
			{
				//No driver number (shouldn't happen but just to be safe at least give them a default)
				store_saved_character_assets_helper(c);
				// With useEyebrow false a DriverEyebrow copy is saved as well; that category has
				// neither gender nor index, so its name is just L_DriverEyebrow.
				if (!dvi.useEyebrow)
				{
					MatCategories mc = MatCategories.DriverEyebrow;
					m_saved_character_materials[(int)mc] = Material.Instantiate(MakeMaterial(mc, dvi.gender, 0));

				}
			}
			else
			{
				store_star_driver_assets(dvi);
			}
			yield return release_assets();
		}
		
		/// <summary>
		/// Without including_saved_assets, the saved materials, star drivers and saved template
		/// survive, so a later MakeMaterial call reads the saved-material array. The provider
		/// materials are always destroyed, with allowDestroyinorriLio set to true.
		/// </summary>
		IEnumerator release_assets(bool including_saved_assets = false)
		{
			// Only a few things in the bundle assets array will need to be kept-
			// the animators and hair/head/body base meshes.
			// The prefab objects and the materials themselves can go.
			m_star_driver_male = null;
			m_star_driver_female = null;
			// The driver face materials are only dereferenced here, not destroyed.
			if(m_star_driver_mats != null)
			{
				string[] keys = new string[m_star_driver_mats.Count];
				m_star_driver_mats.Keys.CopyTo(keys, 0);
				for(int i = 0; i < keys.Length; ++i)
				{
					string s = keys[i];
					m_star_driver_mats[s] = null;
				}
				m_star_driver_mats = null;
			}
			
			// Each stored driver's material copies and prefab are destroyed only when saved assets
			// are included.
			if(including_saved_assets && m_saved_star_drivers != null)
			{
				for(int i = 0; i < m_saved_star_drivers.Count; ++i)
				{
					SavedStarDriver ssd = m_saved_star_drivers[i];
					if(ssd != null)
					{
						ssd.Destroy();
						m_saved_star_drivers[i] = null;
					}
				}
				m_saved_star_drivers = null;
			}
			
			// Runs on every release: each provider destroys its bundle materials. The saved copies
			// are separate instances and are not affected.
			if (m_mat_providers != null)
			{
				for (int i = 0; i < m_mat_providers.Length; ++i)
				{
					m_mat_providers[i].CleanUp();
				}
			}
			
			if (m_bundle_assets != null)
			{
				for (int i = 0; i < m_bundle_assets.Length; ++i)
				{
					// Bundle assets are destroyed only with including_saved_assets; otherwise only
					// the references are dropped, and Resources.UnloadUnusedAssets below may
					// reclaim them.
					if (including_saved_assets)
					{
						UnityEngine.Object.DestroyImmediate(m_bundle_assets[i], true);
					}
					m_bundle_assets[i] = null;
				}
				m_bundle_assets = null;
			}

			// A template still set here was not moved into m_saved_anim_character, so it is
			// destroyed; the saved one is kept unless saved assets are included.
			if (m_anim_char_female != null)
			{
				UnityEngine.Object.DestroyImmediate(m_anim_char_female, true);
				m_anim_char_female = null;
			}
			if (m_anim_char_male != null)
			{
				UnityEngine.Object.DestroyImmediate(m_anim_char_male, true);
				m_anim_char_male = null;
			}
			
			if (including_saved_assets)
			{
				if (m_saved_character_materials != null)
				{
					for (int i = 0; i < m_saved_character_materials.Length; ++i)
					{
						UnityEngine.Object.DestroyImmediate(m_saved_character_materials[i], true);
						m_saved_character_materials[i] = null;
					}
				}

				if (m_saved_anim_character != null)
				{
					UnityEngine.Object.DestroyImmediate(m_saved_anim_character, true);
					m_saved_anim_character = null;
				}
			}

			// Clear this out, too.
			m_mat_providers = null;

			// Waits for Unity to unload assets that are no longer referenced, which is why the
			// fields above are nulled first.
			yield return Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Recurses through the whole hierarchy, depth first.
		/// </summary>
		void add_self_and_children_to_character_layer(GameObject obj)
		{
			obj.layer = CHAR_LAYER;
			for (int i = 0; i < obj.transform.childCount; i++)
			{
				add_self_and_children_to_character_layer(obj.transform.GetChild(i).gameObject);
			}
		}
		
		/// <summary>
		/// Clamps to the last stored index. Example: with two drivers stored, player 0 gives 0,
		/// player 1 gives 1 and player 3 gives 1.
		/// </summary>
		int get_star_driver_idx(int player_idx)
		{
			return (m_saved_star_drivers.Count <= player_idx) ? m_saved_star_drivers.Count - 1 : player_idx;
		}

		/// <summary>
		/// Holds the bundle materials of one category and finds or counts them by names built from
		/// category, gender, index and sub-index.
		/// </summary>
		class MaterialProvider
		{
			const string MAT_PREFIX = "L_";

			Material[] list;

			public MaterialProvider()
			{
			}

			public void SetMaterialList(Material[] m)
			{
				list = m;
			}

			/// <summary>
			/// Returns the first material whose name contains the built name, or null.
			/// </summary>
			public Material FindMaterial(MatCategories c, Gender gender, int index, int subindex = -1)
			{
				string name = MakeMaterialName(c, gender, index, subindex);
				for (int i = 0; i < list.Length; i++)
				{
					Material mat = list[i];
					if (mat.name.Contains(name))
						return mat;
				}
				return null;
			}

			/// <summary>
			/// The materials are bundle assets, so they are destroyed with allowDestroyingAssets
			/// true; list is null afterwards and cannot be searched again.
			/// </summary>
			public void CleanUp()
			{
				for (int i = 0; i < list.Length; ++i)
				{
					Material.DestroyImmediate(list[i], true);
				}
				list = null;
			}

			public int CountMaterials(MatCategories c, Gender g, int idx = -1)
			{
				int count = 0;
				if (idx < 0)
				{
					count = count_materials(c, g);
				}
				else
				{
					count = count_materials_with_index(c, g, idx);
				}
				return count;
			}

			int count_materials_with_index(MatCategories c, Gender gender, int idx)
			{
				string name = MakeMaterialNamePrefixWithGenderAndIndex(c, gender, idx);
				int count = 0;
				for (int i = 0; i < list.Length; i++)
				{
					Material mat = list[i];
					if (mat.name.Contains(name))
						count++;
				}
				return count;
			}

			int count_materials(MatCategories c, Gender gender)
			{
				string name = MakeMaterialNamePrefixWithGender(c, gender);
				int count = 0;
				for (int i = 0; i < list.Length; i++)
				{
					Material mat = list[i];
					string mat_name = mat.name;
					// Works only if material name ends in single letter.
					if (mat_name.StartsWith(name))
					{
						// Example: L_Eyebrow_F_01_A, L_Eyebrow_F_01_B and L_Eyebrow_F_02_A count
						// 2, one per style; L_Body_00 and L_Body_01 end in digits and also count
						// 2.
						char last_char = mat_name[mat_name.Length - 1];

						// For non-indexed lists (like body...)
						if (!char.IsLetter(last_char))
						{
							count++;
							continue;
						}
						// For indexed lists that allow A-Z overrides (like eyebrow...)
						else if (last_char == 'A')
						{
							count++;
						}
					}
				}
				return count;
			}

			/// <summary>
			/// Example: Hair, M, 3 and 1 give L_Hair_M_, then 03, then _B, which makes
			/// L_Hair_M_03_B.
			/// </summary>
			public static string MakeMaterialName(MatCategories c, Gender g, int idx, int subidx)
			{
				return MakeMaterialNamePrefixWithGender(c, g) + material_idx_to_string(c, idx) +
					subindex_to_string(c, subidx);
			}

			public static string MakeMaterialNamePrefixWithGenderAndIndex(MatCategories c, Gender g, int idx)
			{
				return MakeMaterialNamePrefixWithGender(c, g) + material_idx_to_string(c, idx);
			}

			public static string MakeMaterialNamePrefixWithGender(MatCategories c, Gender g)
			{
				return MakeMaterialNamePrefix(c) +
					gender_to_string(c, g);
			}

			/// <summary>
			/// The underscore is added only when a gender or an index follows. Example: Body gives
			/// L_Body_, and Teeth gives L_Teeth.
			/// </summary>
			public static string MakeMaterialNamePrefix(MatCategories c)
			{
				bool needs_underscore = gendered(c) || indexed(c);
				return MAT_PREFIX + c.ToString() + ( needs_underscore ? "_" : string.Empty );
			}

			static string material_idx_to_string(MatCategories c, int idx)
			{
				if (!indexed(c))
					return string.Empty;
				// Pads single digits to two places. Example: 7 gives 07, and 12 gives 12.
				return ((idx < 10) ? "0" : string.Empty) + idx.ToString();
			}

			static string subindex_to_string(MatCategories c, int subidx)
			{
				if (!subindexed(c))
					return string.Empty;
				// Counts up from A, so sub-index 0 gives _A and 1 gives _B.
				char b = 'A';
				b = (char)((ushort)b + (ushort)subidx);
				return "_" + b.ToString();
			}

			static string gender_to_string(MatCategories c, Gender g)
			{
				if (!gendered(c))
					return string.Empty;
				// The Gender enum name plus an underscore, e.g. F_.
				return g.ToString() + "_";
			}

			/// <summary>
			/// Body, Teeth, Eye, DriverEyebrow and Hat carry no gender part; every other category
			/// does.
			/// </summary>
			static bool gendered(MatCategories c)
			{
				if (c == MatCategories.Body ||
					c == MatCategories.Teeth ||
					c == MatCategories.Eye ||
					c == MatCategories.DriverEyebrow	||
					c == MatCategories.Hat)
					return false;
				return true;
			}

			/// <summary>
			/// Only Teeth and DriverEyebrow have no index part.
			/// </summary>
			static bool indexed(MatCategories c)
			{
				if (c == MatCategories.Teeth ||
					c == MatCategories.DriverEyebrow)
					return false;
				return true;
			}

			/// <summary>
			/// Only Eyebrow, FacialHair and Hair carry a letter sub-index; the callers in this
			/// class pass colour indices there.
			/// </summary>
			static bool subindexed(MatCategories c)
			{
				if(c == MatCategories.Eyebrow ||
				   c == MatCategories.FacialHair ||
				   c == MatCategories.Hair)
					return true;
				return false;
			}
		}
		
	}
}
