/*
 * Loads one league and year's car assets from a single asset bundle: a shell prefab for each car
 * model, and GPU blend buffers for each model, LOD and damage level. LoadAssets is a coroutine
 * that must finish before MakeShell is called. It finds each prefab through the bundle's file
 * list, copies each blend delta asset into a ComputeBuffer and then unloads the bundle. MakeShell
 * instantiates a shell and hands it those buffers. UnloadAssets disposes the buffers and drops the
 * shell references.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.AssetBundles;

namespace DORNEMEX.CarManager {
	public class CarLoader {
		private class CarData {
			public GameObject shell = null;
			/// <summary>
			/// Indexed [lod][damage]; the fixed sizes of 4 and 3 must cover CarLOD.MAX and
			/// CarDamageLevel.MAX, which bound the loops that use this array.
			/// </summary>
			public CarBlendBuffer[][] blend_buffers =
				new CarBlendBuffer[][]
					{
						new CarBlendBuffer[3],
						new CarBlendBuffer[3],
						new CarBlendBuffer[3],
						new CarBlendBuffer[3]
					};
		}
		private class CarBlendBuffer {
			public ComputeBuffer cbuf;
			public string name;
		}

		private bool m_is_loaded = false;
		private CarData[] m_car_data = new CarData[(int)CarModel.MAX];

		private readonly string LEAGUE;
		private readonly string YEAR;

		/// <summary>
		/// Shader buffer names indexed by damage level and passed to CarBlender.SetBuffer.
		/// </summary>
		private readonly string[] BUFNAME =
				new string[(int)CarDamageLevel.MAX] {
					"_LightBuffer", "_MediumBuffer", "_HeavyBuffer"
				};

		public CarLoader(string league, string year) {
			LEAGUE = league;
			YEAR   = year;
			m_is_loaded = false;
		}

		public IEnumerator LoadAssets() {
			// Example: league L and year Y give the bundle cars_L_Y.rab and the file list
			// L_Y_filelist.asset.
			string bundle_name = "cars_" + LEAGUE + "_" + YEAR + ".rab";

			LoadingIndicator.PushLoad("Car Loader [" + LEAGUE + ", " + YEAR + "]");
			
			yield return AssetBundleManager.LoadBundleAsync(bundle_name);

			string file_list_name = LEAGUE + "_" + YEAR + "_filelist.asset";
			AssetBundleRequest ab_req =
				AssetBundleManager.GetAssetFromBundleAsync<CarBundleFileList>(
					bundle_name, file_list_name);
			yield return ab_req;

			CarBundleFileList file_list = (CarBundleFileList)ab_req.asset;

			// create the shells
			for (int model = 0; model < (int)CarModel.MAX; ++model) {
				string model_str = ((CarModel)model).ToString();

				// get_file_name returns null when no listed file ends with this name, ignoring
				// case.
				string file = get_file_name(file_list, model_str + "_Prefab.prefab");
				ab_req =
					AssetBundleManager.GetAssetFromBundleAsync<GameObject>(bundle_name, file);
				yield return ab_req;

				m_car_data[model] = new CarData();

				m_car_data[model].shell = (GameObject)ab_req.asset;

				for (int lod = 0; lod < (int)CarLOD.MAX; ++lod) {
					for (int dmg = 0; dmg < (int)CarDamageLevel.MAX; ++dmg) {
						// get the blend buffers
						string lod_str = ((CarLOD)lod).ToString();
						string dmg_str = ((CarDamageLevel)dmg).ToString();
						// The asset name is built from the enum names, as
						// LEAGUE_YEAR_model_Buffer_lod_damage.
						string name = LEAGUE + "_" + YEAR + "_" + model_str + 
							"_Buffer_" + lod_str + "_" + dmg_str;
						ab_req =
							AssetBundleManager.GetAssetFromBundleAsync<CarBlendDelta>(
								bundle_name, name);
						yield return ab_req;

						// Missing blend assets leave a null slot, which MakeShell later
						// skips.
						if (ab_req.asset != null) {
							CarBlendDelta deltas = (CarBlendDelta)ab_req.asset;
							CarBlendBuffer b = new CarBlendBuffer();
							b.name = name;
							// The buffer holds one 20-byte element per delta, so each delta entry
							// must be 20 bytes for SetData to fill it.
							b.cbuf = new ComputeBuffer(deltas.deltas.Length, 20, ComputeBufferType.GPUMemory);
							b.cbuf.SetData(deltas.deltas);
        					// Once SetData has run, the source asset is destroyed; the second
        					// argument must be true for DestroyImmediate to destroy an asset.
        					Object.DestroyImmediate(deltas, true);

							m_car_data[model].blend_buffers[lod][dmg] = b;
						}
					}
				}
			}

			AssetBundleManager.UnloadBundle(bundle_name);

			m_is_loaded = true;

			LoadingIndicator.PopLoad("Car Loader [" + LEAGUE + ", " + YEAR + "]");
		}

		public void UnloadAssets() {
			for (int model = 0; model < (int)CarModel.MAX; ++model) {
				// Requires LoadAssets to have created every CarData entry. Shells are only
				// dereferenced, while buffers are disposed and nulled, so a second call skips
				// them.
				m_car_data[model].shell = null;
				for (int lod = 0; lod < (int)CarLOD.MAX; ++lod) {
					for (int dmg = 0; dmg < (int)CarDamageLevel.MAX; ++dmg) {
						CarBlendBuffer b = m_car_data[model].blend_buffers[lod][dmg];
						if (b!= null && b.cbuf != null) {
							b.cbuf.Dispose();
							b.cbuf = null;
						}
					}
				}
			}
			m_is_loaded = false;
   		}

		public bool IsLoaded() {
			return m_is_loaded;
		}

		public GameObject MakeShell(CarModel model) {
			// container for less confusion
			GameObject object_container = new GameObject();
			object_container.name = model.ToString();

			GameObject go = m_car_data[(int)model].shell;

			GameObject shell = (GameObject)GameObject.Instantiate(go);
			shell.name = model.ToString();

			// A shell without a CarBlender is returned with no blend buffers, and null slots are
			// skipped.
			CarBlender converter = shell.GetComponent<CarBlender>();
			if (converter != null) {
				for (int lod = 0; lod < (int)CarLOD.MAX; ++lod) {
					for (int dmg = 0; dmg < (int)CarDamageLevel.MAX; ++dmg) {
						CarBlendBuffer b = m_car_data[(int)model].blend_buffers[lod][dmg];
						if (b != null) {
							// The same ComputeBuffer objects go to every shell made for this
							// model.
							converter.SetBuffer(((CarLOD)lod).ToString(), BUFNAME[dmg], b.cbuf, b.name);
						}
					}
				}
			}
			
			shell.transform.SetParent(object_container.transform);
			
			return object_container;
		}

		private string get_file_name(CarBundleFileList fl, string name) {
			// The match is a case-insensitive suffix test; the first hit in list order is returned
			// with its stored casing.
			name = name.ToUpper();
			foreach (string file in fl.Files) {
				string f = file.ToUpper();
				if (f.EndsWith(name)) {
					return file;
				}
			}
			return null;
		}
	}
}
