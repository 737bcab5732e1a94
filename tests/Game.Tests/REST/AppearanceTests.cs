/*
 * Tests how car and character appearances are built from data that is written into the managers'
 * private fields by reflection. The car test adds one persona's mapping container to
 * CarAppearanceManager and checks the static lookups for the default, event and age-restricted
 * cases. It then loads the player's custom appearance by coroutine from a paint kit definition and
 * a texture placed in the builder. The character test gives the character loader a model with
 * skinned parts and saved materials, makes an edit character from a CharacterState, and checks
 * which parts are shown and which materials they use. Each test creates a singleton only if none
 * exists and destroys only the one it made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.CharacterManager;
using System.Linq;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.PaintKitTextureBuilder;
using Game.Tests.DATA;
using UnityEngine;
using Xunit;

namespace Game.Tests.REST
{
	public class AppearanceTests
	{
		/// <summary>
		/// Calls T's one-argument constructor, public or not, through Activator; the argument's
		/// type picks the constructor, so an int is passed for car number ids and a string for the
		/// others.
		/// </summary>
		static T id<T>(object v) { return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { v }, null); }

		/// <summary>
		/// A null event means the scheme is tied to no event.
		/// </summary>
		static CarAppearanceManagerInfo scheme(string name, EventId e = null, bool is_default = false, bool age_restricted = false)
		{
			return new CarAppearanceManagerInfo().Set("m_id", id<CarAppearanceId>(name)).Set("m_event", e)
				.Set("m_unlocked", true).Set("m_default", is_default).Set("m_age_restricted", age_restricted);
		}

		[Fact]
		public void CarAppearanceIsSetUpFromItsData()
		{
			using (var session = new GameSession())
			{
				// Remembered so the finally destroys the manager only if this test created it.
				bool made = !BaseSingleton<CarAppearanceManager>.isInstantiated;
				if (made) new CarAppearanceManager();
				// Provides PaintKitCarTextureBuilder.Instance, whose texture array is filled
				// below.
				var builder_go = new GameObject("paint kit", typeof(PaintKitCarTextureBuilder));
				try
				{
					CarAppearanceManager cam = BaseSingleton<CarAppearanceManager>.Instance;
					// The master map as its bundle holds it: one persona's paint schemes.
					PersonaId driver = id<PersonaId>("REST_DRIVER");
					EventId night_race = id<EventId>("REST_NIGHT_RACE");
					// Both PRIMARY and PRIMARY_SPONSOR are defaults, but only the sponsor one is
					// age restricted.
					var container = new CarAppearanceMappingContainer().Set("m_persona_id", driver).Set("m_appearance_info_list", new List<CarAppearanceManagerInfo> {
						scheme("PRIMARY", is_default: true), scheme("PRIMARY_SPONSOR", is_default: true, age_restricted: true),
						scheme("NIGHT", night_race), scheme("THROWBACK") });
					((IDictionary)cam.Get("m_container_map")).Add(driver, container);
					cam.Set("m_loader", new CarAppearanceLoader());

					// No age verified: the restricted default is never offered.
					Assert.Equal(new[] { "PRIMARY", "NIGHT", "THROWBACK" }, CarAppearanceManager.GetCarAppearancesForPersona(driver).ConvertAll(x => x.ToString()));
					// Of the two defaults, only PRIMARY is left once the restricted one is
					// dropped.
					Assert.Equal("PRIMARY", CarAppearanceManager.GetDefaultCarAppearanceForPersona(driver).ToString());
					Assert.Equal("NIGHT", CarAppearanceManager.GetEventCarAppearanceForPersona(driver, night_race).ToString());
					// With no event, the event lookup falls back to the default, PRIMARY.
					Assert.Equal("PRIMARY", CarAppearanceManager.GetEventCarAppearanceForPersona(driver, EventId.NONE_EVENT_ID).ToString());
					// The restricted id is swapped for the persona's allowed default.
					Assert.Equal("PRIMARY", CarAppearanceManager.FixupAgeRestrictedCarAppearance(id<CarAppearanceId>("PRIMARY_SPONSOR"), driver).ToString());

					// The player's own car comes from the paint kit saved for the current league.
					var numbers = new List<CareerCarNumberInfo>();
					// Ids 0 to 3 get car numbers 40 to 43, so the 43 asserted below is id 3's
					// number.
					for (int n = 0; n < 4; n++)
						numbers.Add(new CareerCarNumberInfo().Set("_id", id<CareerCarNumberId>(n)).Set("_carNumber", 40 + n));
					GameDataManager.Instance.Set("m_career_car_number_list", Reflect.List<CareerCarNumberResourceList, CareerCarNumberInfo>(numbers));
					var kit = new PaintKitCarTextureBuilder.PaintKitDefinition(CarModel.CHEVY, LeagueType.CUP);
					// Saved as the CUP kit, which matches the index of the texture slot set next.
					GSProxy.playerState.SetPaintKitDefinition(kit);
					var rendered = new Texture2D(8, 4);
					((Texture2D[])PaintKitCarTextureBuilder.Instance.Get("m_car_textures"))[(int)LeagueType.CUP] = rendered;

					CarAppearanceId custom = CarAppearanceManager.GetCarAppearancesForPersona(PersonaId.CUSTOM_PLAYER_ID)[0];
					DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(CarAppearanceManager.LoadCarAppearance(custom, false));
					var loaded = (IDictionary)cam.Get("m_loaded_appearances");
					// Steps up to 100 frames until the coroutine has put the appearance into the
					// loaded map.
					for (int i = 0; i < 100 && !loaded.Contains(custom); i++) EngineLoop.Step();
					ICarAppearance car = CarAppearanceManager.GetCarAppearance(custom);
					Assert.Equal(CarAppearanceId.GetLocalCustomAppearanceId(LeagueType.CUP), custom);
					Assert.Equal(CarModel.CHEVY, car.model);
					Assert.Equal(43, car.car_number);
					// Same instance: the paint job is the builder's CUP texture itself.
					Assert.Same(rendered, car.paintjob);
					Assert.Equal(CarModel.PACE_CAR, CarAppearanceManager.GetCarAppearance(CarAppearanceId.PACE_CAR_ID).model);
				}
				finally
				{
					// Unity's Destroy only takes effect at the end of the frame, hence the step
					// before the manager is destroyed.
					UnityEngine.Object.Destroy(builder_go);
					EngineLoop.Step();
					if (made) BaseSingleton<CarAppearanceManager>.Instance.Destroy();
				}
			}
		}

		[Fact]
		public void ARemotePaintKitThatIsNotJsonGivesTheLeagueDefault()
		{
			using (new World())
			{
				// The JSON is cut short and cannot be parsed, so the kit falls back to TRUCK's
				// default model, FORD.
				var kit = PaintKitCarTextureBuilder.PaintKitDefinition.DeserializeFromJSON("{\"model\":", LeagueType.TRUCK);
				Assert.Equal(LeagueType.TRUCK, kit.league);
				Assert.Equal(CarModel.FORD, kit.model);
			}
		}

			/// <summary>
			/// Adds a child with a SkinnedMeshRenderer, an empty mesh and the given materials, or
			/// none.
			/// </summary>
			static GameObject part(GameObject parent, string name, params Material[] mats)
		{
			var go = new GameObject(name, typeof(SkinnedMeshRenderer));
			go.transform.SetParent(parent.transform);
			var smr = go.GetComponent<SkinnedMeshRenderer>();
			smr.sharedMesh = new Mesh();
			smr.sharedMaterials = mats;
			return go;
		}

		static Material material(string name) { return new Material((Shader)null) { name = name }; }

		[Fact]
		public void CharacterAppearanceIsSetUpFromItsState()
		{
			CORE.BootTests.Boot();
			// Same pattern as the car test: destroy only a manager this test created.
			bool made = !BaseSingleton<DORNEMEX.CharacterManager.CharacterManager>.isInstantiated;
			if (made) new DORNEMEX.CharacterManager.CharacterManager();
			var model = new GameObject("driver", typeof(Animator));
			GameObject character = null;
			try
			{
				object loader = BaseSingleton<DORNEMEX.CharacterManager.CharacterManager>.Instance.Get("m_character_loader");
				// The loader's own category prefix, for male and variant 0, so the materials below
				// follow its naming.
				Func<MatCategories, string> prefix = c => (string)loader.Call("MakeMaterialCategoryString", c, Gender.M, 0);
				// The character model and its saved materials, as the character bundle leaves them.
				part(model, "M_Head", material(prefix(MatCategories.Face) + "00"));
				part(model, "M_Body", material(prefix(MatCategories.Body) + "00"));
				part(model, "Cap_geo");
				part(part(model, "Hats"), "M_Hat");
				GameObject hair = new GameObject("Hair");
				hair.transform.SetParent(model.transform);
				// Three hair styles, Hair0 to Hair2, with material suffixes 00 to 02.
				for (int i = 0; i < 3; i++) part(hair, "Hair" + i, material(prefix(MatCategories.Hair) + "0" + i));
				var saved = new Material[(int)MatCategories.MAX];
				saved[(int)MatCategories.Face] = material("saved face");
				saved[(int)MatCategories.Hair] = material("saved hair");
				saved[(int)MatCategories.Body] = material("saved body");
				loader.Set("m_saved_anim_character", model).Set("m_saved_character_materials", saved);

				// HairStyleIdx 2 should leave only Hair2 active, as the assertion below checks.
				var state = new CharacterState(28, 2) { Gender = (int)Gender.M, HairStyleIdx = 2, SkinMatIdx = 1 };
				var edit = (CharacterEditInstance)CharacterManager.CreateEditCharacter(state);
				character = edit.gameObject;

				Transform hairs = character.transform.Find("Hair");
				Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(i => hairs.GetChild(i).gameObject.activeSelf));
				Assert.False(character.transform.Find("Cap_geo").gameObject.activeSelf);
				// The saved materials, not the model's own, end up on the edit character.
				Assert.Same(saved[(int)MatCategories.Face], character.transform.Find("M_Head").GetComponent<SkinnedMeshRenderer>().sharedMaterial);
				Assert.Same(saved[(int)MatCategories.Hair], hairs.GetChild(2).GetComponent<SkinnedMeshRenderer>().sharedMaterial);
				Assert.Same(saved[(int)MatCategories.Body], character.transform.Find("M_Body").GetComponent<SkinnedMeshRenderer>().sharedMaterial);
			}
			finally
			{
				UnityEngine.Object.Destroy(model);
				if (character != null) UnityEngine.Object.Destroy(character);
				EngineLoop.Step();
				if (made) BaseSingleton<DORNEMEX.CharacterManager.CharacterManager>.Instance.Destroy();
			}
		}
	}
}
