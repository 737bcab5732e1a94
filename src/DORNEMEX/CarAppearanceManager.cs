/*
 * Maps each persona to the car appearances it may use and caches the appearances that have been
 * loaded. SetupManager must run first: it prepares the loader, reads the master map asset from its
 * bundle into a dictionary keyed by persona, and unloads the bundle. The static lookups then
 * choose event appearances, default appearances or full lists from that dictionary. They prefer
 * age-restricted entries only for an age-verified player and mark entries unlocked as they check
 * them. LoadCarAppearance fills the cache that GetCarAppearance reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.AssetBundles;

namespace DORNEMEX {
	public class CarAppearanceManager : Singleton<CarAppearanceManager> {
		const string MAP_BUNDLE_NAME = "MasterCarAppearanceMap.rab";
		const string MAP_ASSET_NAME = "MasterCarAppearanceMap.asset";
		const string BUNDLE_FOLDER_NAME = "CarAppearances/";
		const string UNLOCK_CATEGORY = "CarAppearance";

		/// <summary>
		/// The pair of ids a persona resolves to; either id stays null when no unlocked entry
		/// matches it.
		/// </summary>
		struct CarAppearanceCollection {
			public CarAppearanceId age_restricted_appearance_id;
			public CarAppearanceId appearance_id;
		}

		private CarAppearanceLoader m_loader;

		private Dictionary<PersonaId, CarAppearanceMappingContainer> m_container_map = 
			new Dictionary<PersonaId, CarAppearanceMappingContainer>();
		/// <summary>
		/// Filled by LoadCarAppearance and cleared by UnloadAllCarAppearances; one appearance can
		/// sit here under both the requested id and the id it reports for itself.
		/// </summary>
		private Dictionary<CarAppearanceId, ICarAppearance> m_loaded_appearances = 
			new Dictionary<CarAppearanceId, ICarAppearance>();

		private static bool age_is_verified() {
			return GSProxy.playerState.IsAgeVerified();
		}

		/// <summary>
		/// An entry counts as unlocked if its own flag is set, or if the DLC unlock manager reports
		/// its id, as a string, as unlocked in the CarAppearance category.
		/// </summary>
		private static bool appearance_is_unlocked(CarAppearanceManagerInfo info) {
			if (info.unlocked) {
				return true;
			}

			return BaseSingleton<DLCUnlockManager>.Instance.IsUnlocked(UNLOCK_CATEGORY, info.id.ToString());
		}

		/// <summary>
		/// This check changes state: a locked entry that the DLC manager reports as unlocked is
		/// marked unlocked, so later checks take the fast path through its own flag.
		/// </summary>
		private static bool check_and_maybe_unlock_appearance(CarAppearanceManagerInfo info) {
			if (!info.unlocked && appearance_is_unlocked(info)) {
				info.Unlock();
			}

			return info.unlocked;
		}

		// This method returns the event appearance AND the age restricted event appearance, falling back to the defaults
		private CarAppearanceManager.CarAppearanceCollection get_appearance_collection_for_event_for_persona(EventId event_id, CarAppearanceMappingContainer container) {
			CarAppearanceId event_appearance_id = null;
			CarAppearanceId event_age_restricted_appearance_id = null;

			CarAppearanceId default_appearance_id = null;
			CarAppearanceId default_age_restricted_appearance_id = null;

			CarAppearanceManager.CarAppearanceCollection appearance_collection = new CarAppearanceManager.CarAppearanceCollection();
			// One pass over the list collects both the event match and the default for each
			// restriction flag; locked entries are ignored, and when several entries match, the
			// last in list order wins.
			for (int i = 0; i < container.appearanceInfoList.Count; ++i) {
				if (check_and_maybe_unlock_appearance(container.appearanceInfoList[i])) {
					if (container.appearanceInfoList[i].eventId == event_id) {
						if (container.appearanceInfoList[i].ageRestricted == true) {
							event_age_restricted_appearance_id = container.appearanceInfoList[i].id;
						} else {
							event_appearance_id = container.appearanceInfoList[i].id;
						}
					}
					
					if (container.appearanceInfoList[i].isDefault == true) {
						if (container.appearanceInfoList[i].ageRestricted) {
							default_age_restricted_appearance_id = container.appearanceInfoList[i].id;
						} else {
							default_appearance_id = container.appearanceInfoList[i].id;
						}
					}
				}
			}
			
			// Each field falls back on its own. Example: an unrestricted event entry plus a
			// restricted default gives the event id as the unrestricted choice and the restricted
			// default as the restricted one.
			if (event_age_restricted_appearance_id != null) {
				appearance_collection.age_restricted_appearance_id = event_age_restricted_appearance_id;
			} else {
				appearance_collection.age_restricted_appearance_id = default_age_restricted_appearance_id;
			}

			if (event_appearance_id != null) {
				appearance_collection.appearance_id = event_appearance_id;
			} else {
				appearance_collection.appearance_id = default_appearance_id; 
				// this may not exist but that is ok (unrestricted default will load)
			}

			return appearance_collection;
		}

		// This method returns the default appearance AND the age restricted default if there is one
		private CarAppearanceManager.CarAppearanceCollection get_default_appearance_collection_for_persona(CarAppearanceMappingContainer container) {
			CarAppearanceManager.CarAppearanceCollection appearance_collection = new CarAppearanceManager.CarAppearanceCollection();
			// Locked entries are skipped, and when two unlocked defaults share a restriction flag,
			// the later one wins.
			for (int i = 0; i < container.appearanceInfoList.Count; ++i) {
				if (check_and_maybe_unlock_appearance(container.appearanceInfoList[i])) {
					if (container.appearanceInfoList[i].isDefault == true) {
						if (container.appearanceInfoList[i].ageRestricted) {
							appearance_collection.age_restricted_appearance_id = container.appearanceInfoList[i].id;
						} else {
							appearance_collection.appearance_id = container.appearanceInfoList[i].id;
						}
					}
				}
			}

			return appearance_collection;
		}

		/// <summary>
		/// The Conditional attribute removes calls to this method unless ENABLE_SANITY_CHECKS is
		/// defined where the call is compiled.
		/// </summary>
		[Conditional("ENABLE_SANITY_CHECKS")]
		private void sanity_check_master_map(MasterCarAppearanceMap map) {
			for (int i = 0; i < map.map.Count; ++i) {
				// A pairwise scan reports a persona listed twice; in SetupManager such a duplicate
				// would make Dictionary.Add throw.
				for (int j = i + 1; j < map.map.Count; ++j) {
					if (map.map[i].personaId == map.map[j].personaId) {
						DORNEMEXDebug.Assert(false, "MasterCarAppearanceMap has two entries for the same id [" + 
							map.map[i].personaId.ToString() + "]");
					}
				}

				sanity_check_appearance_info_list(map.map[i].appearanceInfoList);
			}
		}

		private void sanity_check_appearance_info_list(List<CarAppearanceManagerInfo> appearance_list) {
			string debug_default_id = null;
			string debug_default_age_restricted_id = null;
			for (int i = 0; i < appearance_list.Count; ++i) {
				for (int j = i + 1; j < appearance_list.Count; ++j) {
					if ((appearance_list[i].eventId != null) && // some event IDs will be null because they are not event specific appearances
						(appearance_list[i].eventId == appearance_list[j].eventId) &&
						(appearance_list[i].ageRestricted == appearance_list[j].ageRestricted)) {
						// having multiple appearances for one event likely error
						DORNEMEXDebug.Assert(false, "CarAppearanceMappingContainer has two entries for the same event [" + 
							appearance_list[i].eventId.ToString() + " with ageRestriction (" + 
							appearance_list[i].ageRestricted.ToString() + ") appearanceId: (" + 
							appearance_list[i].id.ToString() + ")]");
					}
				}

				if (appearance_list[i].isDefault) {
					if (appearance_list[i].ageRestricted) {
						debug_default_age_restricted_id = appearance_list[i].id.ToString();
					} else {
						debug_default_id = appearance_list[i].id.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Coroutine. Every static lookup indexes m_container_map, so this must finish before any
		/// persona other than the custom player is looked up.
		/// </summary>
		public IEnumerator SetupManager() {
			m_loader = new CarAppearanceLoader();
			yield return m_loader.SetupLoader();

			// Now set up the master bundle which maps a persona to it's appearances
			string bundle_name = BUNDLE_FOLDER_NAME + MAP_BUNDLE_NAME;
			yield return AssetBundleManager.LoadBundleAsync(bundle_name);
			AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<MasterCarAppearanceMap>(bundle_name, MAP_ASSET_NAME);
			yield return abr;

			// the rest is un-loaded from memory at the end of this method
			MasterCarAppearanceMap m_map = abr.asset as MasterCarAppearanceMap;

			// create an indexed dictionary copy so searching by ID is faster
			for (int i = 0; i < m_map.map.Count; ++i) {
				// Add throws ArgumentException if the map lists the same persona twice.
				m_container_map.Add(m_map.map[i].personaId, m_map.map[i]);
			}

			AssetBundleManager.UnloadBundle(bundle_name);

			// UnloadUnusedAssets returns an AsyncOperation, so yielding it makes the coroutine
			// wait until the sweep completes.
			yield return Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// The list holds the restricted default (verified players only), then the unrestricted
		/// default, then every other unlocked entry that is not a default, leaving out restricted
		/// entries for unverified players. Example: for unlocked entries A (default), B (restricted
		/// default), C and D (restricted), a verified player gets B, A, C, D and an unverified
		/// player gets A, C.
		/// </summary>
		public static List<CarAppearanceId> GetCarAppearancesForPersona(PersonaId id) {
			if (id == PersonaId.CUSTOM_PLAYER_ID) {
				// There are no custom car appearances
				CarAppearanceId custom_id = CarAppearanceId.GetLocalCustomAppearanceId(DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
				return new List<CarAppearanceId> { custom_id };
			} 

			List<CarAppearanceId> appearance_list = new List<CarAppearanceId>();
			// Indexing the dictionary throws KeyNotFoundException for a persona that is not in the
			// master map.
			List<CarAppearanceManagerInfo> container = Singleton<CarAppearanceManager>.Instance.m_container_map[id].appearanceInfoList;
			CarAppearanceCollection default_collection = Singleton<CarAppearanceManager>.Instance.get_default_appearance_collection_for_persona(
				Singleton<CarAppearanceManager>.Instance.m_container_map[id]);

			if (age_is_verified() && (default_collection.age_restricted_appearance_id != null)) {
				appearance_list.Add(default_collection.age_restricted_appearance_id);
			}
			// The unrestricted default is added even when it is null, so a persona with no
			// unrestricted default yields a null entry here.
			appearance_list.Add(default_collection.appearance_id);

			for (int i = 0; i < container.Count; ++i) {
				if (check_and_maybe_unlock_appearance(container[i])) {
					if (container[i].isDefault || (!age_is_verified() && container[i].ageRestricted)) {
						continue;
					}

					appearance_list.Add(container[i].id);
				}
			}

			return appearance_list;
		}

		/// <summary>
		/// A verified player gets the restricted pick whenever one exists: the restricted event
		/// appearance, or failing that the restricted default, even if an unrestricted event
		/// appearance exists.
		/// </summary>
		public static CarAppearanceId GetEventCarAppearanceForPersona(PersonaId persona_id, EventId event_id) {
			if (persona_id == PersonaId.CUSTOM_PLAYER_ID) {
				// There is no event specific custom appearance at this time
				return CarAppearanceId.GetLocalCustomAppearanceId(DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
			}

			CarAppearanceId appearance_id = null;
			CarAppearanceCollection appearance_collection = Singleton<CarAppearanceManager>.Instance.get_appearance_collection_for_event_for_persona(
				event_id, Singleton<CarAppearanceManager>.Instance.m_container_map[persona_id]);

			if (age_is_verified() && (appearance_collection.age_restricted_appearance_id != null)) {
				appearance_id = appearance_collection.age_restricted_appearance_id;
			} else {
				appearance_id = appearance_collection.appearance_id;
			}

			return appearance_id;
		}

		public static CarAppearanceId GetDefaultCarAppearanceForPersona(PersonaId persona_id) {
			// When no manager instance exists yet this returns INVALID_ID, which GetCarAppearance
			// turns into a pace-car appearance.
			if (!Singleton<CarAppearanceManager>.isInstantiated) {
				return CarAppearanceId.INVALID_ID;
			}

			CarAppearanceId appearance_id = null;
			CarAppearanceCollection appearance_collection = Singleton<CarAppearanceManager>.Instance.get_default_appearance_collection_for_persona(
				Singleton<CarAppearanceManager>.Instance.m_container_map[persona_id]);

			if (age_is_verified() && (appearance_collection.age_restricted_appearance_id != null)) {
				appearance_id = appearance_collection.age_restricted_appearance_id;
			} else {
				appearance_id = appearance_collection.appearance_id;
			}

			return appearance_id;
		}

		/// <summary>
		/// A verified player keeps the given id. For any other player, an id that is restricted, or
		/// for which GetById returns null, is replaced by the persona's unrestricted default.
		/// </summary>
		public static CarAppearanceId FixupAgeRestrictedCarAppearance(CarAppearanceId app_id, PersonaId persona_id) {
			if (age_is_verified()) {
				return app_id;
			}

			CarAppearanceMappingContainer container = Singleton<CarAppearanceManager>.Instance.m_container_map[persona_id];
			CarAppearanceManagerInfo info = container.GetById(app_id);
			if (info == null || info.ageRestricted) {
				return GetDefaultCarAppearanceForPersona(persona_id);
			} else {
				return app_id;
			}
		}

		/// <summary>
		/// Coroutine. It returns at once if the id is already cached; otherwise it waits for the
		/// loader's coroutine and caches the result.
		/// </summary>
		public static IEnumerator LoadCarAppearance(CarAppearanceId id, bool load_pit_crew_assets) {
			if (Singleton<CarAppearanceManager>.Instance.m_loaded_appearances.ContainsKey(id)) {
				yield break;
			}

			DORNEMEXCoroutine<ICarAppearance> cort = 
				Singleton<CarAppearanceManager>.Instance.m_loader.LoadCarAppearance(id, load_pit_crew_assets);
			yield return cort.theCoroutine;

			// An entry another coroutine stored for this id while this one waited is replaced. The
			// indexer line that follows also stores the appearance under the id it reports.
			Singleton<CarAppearanceManager>.Instance.m_loaded_appearances[id] = cort.returnValue;
			Singleton<CarAppearanceManager>.Instance.m_loaded_appearances[cort.returnValue.id] = cort.returnValue;
		}

		public static IEnumerator UnloadAllCarAppearances() {
			// The whole events is killed on exit, and appearances can be shared between events
			// So no manual unset of things is needed

			Singleton<CarAppearanceManager>.Instance.m_loaded_appearances.Clear();
			yield return Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Pace-car and invalid ids skip the cache and get a newly created pace-car appearance. Any
		/// other id must already be cached, because indexing a missing key throws
		/// KeyNotFoundException.
		/// </summary>
		public static ICarAppearance GetCarAppearance(CarAppearanceId id) {
			if (id == CarAppearanceId.PACE_CAR_ID) {
				return CarAppearance.CreatePaceCarAppearance();
			}

			if (id == CarAppearanceId.INVALID_ID) {
				// This should never happen
				return CarAppearance.CreatePaceCarAppearance();
			}

			// The calling coroutine needs to check if this is null
			// and call LoadCarAppearance before calling this function
			return Singleton<CarAppearanceManager>.Instance.m_loaded_appearances[id];
		}
		
	} // CarAppearanceManager
} // DORNEMEX
