/*
 * Builds and caches car appearances for remote players who use custom paint jobs, so they can be
 * looked up by appearance id during a multiplayer session. Startup loads the shared war wagon
 * bundle and one texture set per car model before creating the cache list. MakeCarAppearances then
 * renders a paint kit texture for each qualifying user and stores it with the appearance built
 * from it, and Shutdown releases both. The cache list doubles as the started flag: it is null
 * before Startup finishes and after Shutdown.
 */
using System.Collections.Generic;
using System.Collections;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.NG;

internal class NetCustomCarAppearanceManager
{
	private List<CachedAppearance> m_list;
	private CarAppearanceLoader.CustomCarWarWagonHelper.Textures[] m_warwagon_textures;

	public NetCustomCarAppearanceManager() {}

	IEnumerator load_warwagon_textures() {
		yield return CarAppearanceLoader.CustomCarWarWagonHelper.LoadBundle();
		// Slot i holds the textures for the car model whose value is i, so only models 0 to 2 have
		// textures; get_warwagon_textures indexes this array directly.
		m_warwagon_textures = new CarAppearanceLoader.CustomCarWarWagonHelper.Textures[ 3 ];
		for( int i = 0; i < m_warwagon_textures.Length; ++i ) {
			ProductiveCoroutine<CarAppearanceLoader.CustomCarWarWagonHelper.Textures> get_wwtex = CarAppearanceLoader.CustomCarWarWagonHelper.LoadTextures((DORNEMEX.CarManager.CarModel)i);
			yield return get_wwtex;
			m_warwagon_textures[i] = get_wwtex.Value();
		}
	}

	void destroy_warwagon_textures() {
		for( int i = 0; i < m_warwagon_textures.Length; ++i ) {
			m_warwagon_textures[i].Destroy();
		}

		m_warwagon_textures = null;

		CarAppearanceLoader.CustomCarWarWagonHelper.UnloadBundle();
	}

	void destroy_paintjobs() {
		for (int i = 0; i < m_list.Count; ++i) {
			m_list[i].Destroy();
		}
		m_list.Clear();
		m_list = null;
	}

	CarAppearanceLoader.CustomCarWarWagonHelper.Textures get_warwagon_textures(DORNEMEX.CarManager.CarModel cm) {
		return m_warwagon_textures[ (int)cm ];
	}

	public IEnumerator Startup() {
		yield return load_warwagon_textures();
		// Created last, so a non-null list means the textures are loaded too.
		m_list = new List<CachedAppearance>(256);
	}

	public void Shutdown() {
		// Returns early before Startup has finished or after an earlier Shutdown, so the textures
		// and bundle are never released twice.
		if (m_list == null) return;

		destroy_warwagon_textures();

		destroy_paintjobs();
	}

	private class CachedAppearance {
		public UnityEngine.Texture paintkit_tex;
		public ICarAppearance car_appearance;

		public CachedAppearance(UnityEngine.Texture tex, ICarAppearance ap) {
			paintkit_tex = tex;
			car_appearance = ap;
		}

		/// <summary>
		/// Only the paint kit texture is owned here; the war wagon textures it was combined with
		/// are shared and freed by destroy_warwagon_textures.
		/// </summary>
		public void Destroy() {
			// hack: assumes ownership of texture
			if (paintkit_tex != null) {
				UnityEngine.Object.Destroy(paintkit_tex);
			}
			paintkit_tex = null;
			car_appearance = null;
		}
	}

	public static bool UserNeedsCustomAppearance(NetUser u) {
		if (u.isLocalUser) return false;
		return CarAppearanceId.IsLocalCustomAppearanceId(u.appearanceId);
	}

	/// <summary>
	/// GetCarAppearance must be given this translated id, because the cache stores each custom
	/// appearance under the id built from the user's multiplayer index.
	/// </summary>
	public static CarAppearanceId TranslateCarAppearanceId(NetUser u) {
		if (!UserNeedsCustomAppearance(u)) return u.appearanceId;

		return CarAppearanceId.CreateNetCustomAppearanceId(u.mpIdx);
	}

	/// <summary>
	/// pkd_json is read at the same index as ul, so it must have an entry for every user that needs
	/// a custom appearance. The paint kit builder is enabled for the one league before the loop and
	/// disabled after it.
	/// </summary>
	public IEnumerator MakeCarAppearances(List<NetUser> ul, string[] pkd_json, LeagueType lt) {
		if (ul == null) yield break;
		if (ul.Count == 0) yield break;
		DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder pkb = DORNEMEX.Types.BaseMonoSingleton<DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder,DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;
		yield return pkb.EnablePaintKit(new LeagueType[] { lt }, pkb.AllCarModels(), DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.Multiplayer);
		for (int i = 0; i < ul.Count; ++i) {
			NetUser u = ul[i];
			if (!UserNeedsCustomAppearance(u)) continue;

			var pkd = DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition.DeserializeFromJSON(pkd_json[i], lt);

			// find the warwagon textures
			var wwtex = get_warwagon_textures(pkd.model);

			var paintkit_create = new ProductiveCoroutine<UnityEngine.Texture>(pkb.CreateMultiplayerPaintKitCar(pkd));
			yield return paintkit_create;
			var paintkit_texture = paintkit_create.Value();
			var id = TranslateCarAppearanceId(u);
			CarAppearance ap = CarAppearanceLoader.MakeCustomCarAppearance(pkd, id, wwtex.Primary, wwtex.Logo, paintkit_texture);
			ap.car_number_sprite = DORNEMEX.UI.UIAssetWarehouse.GetGenericCarNumberIcon();
			m_list.Add(new CachedAppearance(paintkit_texture, ap));
			// hack: force skybox components to destroy
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("EmptyScene", UnityEngine.SceneManagement.LoadSceneMode.Single);
		}
		pkb.DisablePaintKit();
	}

	/// <summary>
	/// A linear scan that returns the first match; it returns null before Startup, after Shutdown,
	/// or for an id that was never built.
	/// </summary>
	public ICarAppearance GetCarAppearance(CarAppearanceId id) {
		if (m_list == null) return null;

		for( int i = 0; i < m_list.Count; ++i ) {
			if (m_list[i].car_appearance.id == id) {
				return m_list[i].car_appearance;
			}
		}
		return null;
	}

	public static System.Collections.IEnumerator TestCustomPaintjobCreation(LeagueType lt) {
		// just to see if we can create 40 paintjobs with this code.
		var pkb = DORNEMEX.Types.BaseMonoSingleton<DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder, DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;

		yield return pkb.EnablePaintKit(new LeagueType[] { lt }, pkb.AllCarModels(), DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.Multiplayer);

		List<UnityEngine.Texture> dst = new List<UnityEngine.Texture>();

		System.Random rnd = new System.Random();
		for (int i = 0; i < 40; ++i) {
			var pkd = new DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition(DORNEMEX.CarManager.CarModel.FORD, lt);

			// Up to 200 randomizations; if none is valid for the league, the last one is used
			// anyway.
			for (int num_tries = 0; num_tries < 200; ++num_tries) {
				pkd.Randomize(rnd, lt);
				if (pkd.IsValid() && pkd.league == lt) break;
			}
			ProductiveCoroutine<UnityEngine.Texture> create = new ProductiveCoroutine<UnityEngine.Texture>(pkb.CreateMultiplayerPaintKitCar(pkd));
			yield return create;
			dst.Add(create.Value());
		}

		// The textures are kept until the builder is disabled and are then destroyed together.
		pkb.DisablePaintKit();

		// destroy the textures so we don't waste memory
		for (int i = 0; i < dst.Count; ++i) {
			UnityEngine.Object.Destroy(dst[i]);
		}
	}
}
