/*
 * SetupLoader must run first: it keeps the master list that listed ids are looked up in. Each load
 * opens its bundle, requests assets one after another, unloads the bundle and yields the finished
 * appearance as its final value. A custom id skips the list and builds its appearance from the
 * saved paint kit, the war wagon bundle and the rendered paint texture.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using PaintKitDefinition = DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition;

/// <summary>
/// Builds car appearances: listed ones from the master appearance list and their bundles, the
/// player's custom ones from the saved paint kit.
/// </summary>
public class CarAppearanceLoader
{
	// The car appearance bundles sit under CarAppearances/ as the persona assets' bundles sit under PersonaAssets/.
	const string BUNDLE_FOLDER_NAME = "CarAppearances/";
	const string LIST_BUNDLE_NAME = BUNDLE_FOLDER_NAME + "MasterCarAppearanceList.rab";
	const string LIST_ASSET_NAME = "MasterCarAppearanceList.asset";

	/// <summary>
	/// Stays null until SetupLoader completes; LoadCarAppearance for a listed id dereferences it.
	/// </summary>
	MasterCarAppearanceList m_list;

	/// <summary>
	/// The war wagon (hauler) textures a custom paint scheme uses, one pair per car model.
	/// </summary>
	public static class CustomCarWarWagonHelper
	{
		const string BUNDLE_NAME = BUNDLE_FOLDER_NAME + "CustomCarWarWagon.rab";

		public class Textures
		{
			public Texture Primary;
			public Texture Logo;

			/// <summary>
			/// Clears both references and does nothing else to the texture objects.
			/// </summary>
			public void Destroy()
			{
				Primary = null;
				Logo = null;
			}
		}

		public static IEnumerator LoadBundle()
		{
			yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);
		}

		public static void UnloadBundle()
		{
			AssetBundleManager.UnloadBundle(BUNDLE_NAME);
		}

		public static ProductiveCoroutine<Textures> LoadTextures(DORNEMEX.CarManager.CarModel model)
		{
			return new ProductiveCoroutine<Textures>(load_textures(model));
		}

		static IEnumerator load_textures(DORNEMEX.CarManager.CarModel model)
		{
			var t = new Textures();
			// The asset name is the model's enum name plus a suffix, so each car model needs its
			// own pair of textures in the bundle.
			AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(BUNDLE_NAME, model + "_WarWagonPrimary");
			yield return abr;
			t.Primary = abr.asset as Texture;
			abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(BUNDLE_NAME, model + "_WarWagonLogo");
			yield return abr;
			t.Logo = abr.asset as Texture;
			// load_custom reads this final yield through Value().
			yield return t;
		}
	}

	public IEnumerator SetupLoader()
	{
		yield return AssetBundleManager.LoadBundleAsync(LIST_BUNDLE_NAME);
		AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<MasterCarAppearanceList>(LIST_BUNDLE_NAME, LIST_ASSET_NAME);
		yield return abr;
		m_list = abr.asset as MasterCarAppearanceList;
		// The bundle is unloaded as soon as the list asset has been fetched; m_list keeps the
		// asset.
		AssetBundleManager.UnloadBundle(LIST_BUNDLE_NAME);
	}

	/// <summary>
	/// The appearance is the coroutine's return value.
	/// </summary>
	public DORNEMEXCoroutine<ICarAppearance> LoadCarAppearance(CarAppearanceId id, bool load_pit_crew_assets)
	{
		// Custom ids never reach m_list, so they work even for ids the master list does not hold.
		if (CarAppearanceId.IsLocalCustomAppearanceId(id))
			return DORNEMEXCoroutine<ICarAppearance>.Start("CarAppearanceLoader.load_custom", load_custom(id));

		return DORNEMEXCoroutine<ICarAppearance>.Start("CarAppearanceLoader.load", load(m_list.GetById(id), load_pit_crew_assets));
	}

	public static CarAppearance MakeCustomCarAppearance(PaintKitDefinition pkd, CarAppearanceId id, Texture war_wagon_primary, Texture war_wagon_logo, Texture paintjob)
	{
		var number = GSProxy.gameState.GetGameDataProvider().careerCarNumberList.GetById(pkd.car_number);
		return new CarAppearance {
			id = id,
			model = pkd.model,
			warWagonPrimary = war_wagon_primary,
			warWagonLogo = war_wagon_logo,
			paintjob = paintjob,
			car_number = number.carNumber,
			car_number_sprite = number.numSmallTexture,
		};
	}

	static IEnumerator load_texture(string bundle, string name, Texture[] dst)
	{
		// The slot is cleared first because load reuses one array across calls. Without this, a
		// skipped empty name would hand back the previous texture.
		dst[0] = null;
		if (string.IsNullOrEmpty(name))
			yield break;
		AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Texture>(bundle, name);
		yield return abr;
		dst[0] = abr.asset as Texture;
	}

	IEnumerator load(CarAppearanceLoaderInfo info, bool load_pit_crew_assets)
	{
		string bundle = BUNDLE_FOLDER_NAME + info.bundleName;
		yield return AssetBundleManager.LoadBundleAsync(bundle);

		var ap = new CarAppearance { id = info.id, model = info.carModel, car_number = info.carNumber, tireColor = info.tireColor };
		// Iterator methods cannot take out or ref parameters, so this one-element array carries
		// each texture back from load_texture.
		var tex = new Texture[1];
		yield return load_texture(bundle, info.paintjobName, tex); ap.paintjob = tex[0];
		yield return load_texture(bundle, info.matmapName, tex); ap.matmap = tex[0];
		yield return load_texture(bundle, info.warWagonPrimary, tex); ap.warWagonPrimary = tex[0];
		yield return load_texture(bundle, info.warWagonLogo, tex); ap.warWagonLogo = tex[0];
		// When pit crew assets are not requested, uniform stays null.
		if (load_pit_crew_assets)
		{
			yield return load_texture(bundle, info.pitCrewUniform, tex);
			ap.uniform = tex[0];
		}

		// The number sprite is optional; with an empty name, car_number_sprite stays null.
		if (!string.IsNullOrEmpty(info.carNumberSprite))
		{
			AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(bundle, info.carNumberSprite);
			yield return abr;
			ap.car_number_sprite = abr.asset as Sprite;
		}

		// This unload must come after the last asset request from the bundle.
		AssetBundleManager.UnloadBundle(bundle);
		yield return ap;
	}

	/// <summary>
	/// The player's own car: the paint kit saved for the id's league, rendered by the paint kit
	/// builder.
	/// </summary>
	IEnumerator load_custom(CarAppearanceId id)
	{
		// The league starts as CUP, and the loop replaces it with whichever league's custom id
		// matches. An id that matches none of the three falls back to CUP's paint kit.
		LeagueType league = LeagueType.CUP;
		foreach (LeagueType l in new[] { LeagueType.CUP, LeagueType.XFINITY, LeagueType.TRUCK })
		{
			if (CarAppearanceId.GetLocalCustomAppearanceId(l) == id)
				league = l;
		}

		PaintKitDefinition pkd = GSProxy.playerState.GetPaintKitDefinition(league);
		yield return CustomCarWarWagonHelper.LoadBundle();
		var wwtex = CustomCarWarWagonHelper.LoadTextures(pkd.model);
		yield return wwtex;
		// The war wagon bundle is unloaded only after both textures have been fetched.
		CustomCarWarWagonHelper.UnloadBundle();

		// The paint job comes from the paint kit renderer for the league, not from a bundle.
		Texture paintjob = DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.Instance.GetRenderedCarTexture(league);
		yield return MakeCustomCarAppearance(pkd, id, wwtex.Value().Primary, wwtex.Value().Logo, paintjob);
	}
}
