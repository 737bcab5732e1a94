/*
 * Loads the data store of every league at startup and tracks which league is current. Awake starts
 * a coroutine that works league by league: it loads the data-store scene additively, keeps its
 * LeagueDataStore alive, unloads the scene and loads that league's persona assets. After that it
 * sets the default league and marks itself inited. The stores sit in an array indexed by league
 * type. The current-league getters, the per-league getter and the any-league searches for events,
 * personas and event sets all read from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using UnityEngine.SceneManagement;
using UnityEngine;

public class LeagueManager : MonoPersistentInterfaceSingleton<LeagueManager, ILeagueManager>, ILeagueManager, IInitable
{
	public const LeagueType DEFAULT_LEAGUE = LeagueType.CUP;

	/// <summary>
	/// League types are cast to int to index m_data_stores, so every league type that is loaded or
	/// requested must have a value below this count.
	/// </summary>
	private const int LEAGUE_COUNT = 3;

	[SerializeField]
	private List<LeagueInfo> m_leagues = new List<LeagueInfo>();

	/// <summary>
	/// Becomes true only at the end of init_cort, once every store has loaded and the default
	/// league has been set.
	/// </summary>
	private bool m_inited;

	private ILeagueInfo m_cur_league_info;
	private LeagueDataStore m_cur_data_store;
	private LeagueDataStore[] m_data_stores;

	bool IInitable.IsInited()
	{
		return m_inited;
	}

	/// <summary>
	/// Returns the first LeagueInfo whose league type matches, or null when none matches.
	/// Duplicates after the first are ignored.
	/// </summary>
	private ILeagueInfo find_league_info(LeagueType league)
	{
		LeagueInfo league_info = m_leagues.Find(delegate(LeagueInfo x)
		                        {
									ILeagueInfo lookup = (ILeagueInfo)x;
									return lookup.leagueType == league;
								});

		return league_info;
	}

	/// <summary>
	/// Asks each store in index order and returns the first non-null result. For example, if store
	/// 0 yields null and store 1 yields an event, store 2 is never queried. When every store yields
	/// null, the method returns null.
	/// </summary>
	private DataT find_in_any_league<DataT>(System.Func<ILeagueDataProvider, DataT> searcher) where DataT: class
	{
		for (int i = 0; i < m_data_stores.Length; ++i)
		{
			DataT data = searcher(m_data_stores[i]);

			if (data != null)
				return data;
		}

		return null;
	}

	private IEventInfo get_event_info_from_any_league(EventId event_id)
	{
		return find_in_any_league(ds => ds.eventList.GetById(event_id));
	}

	private IPersona get_persona_from_any_league(PersonaId persona_id)
	{
        // The custom player id is answered with a fresh CustomPlayerPersona on each call, and no
        // store is searched.
        if(persona_id == PersonaId.CUSTOM_PLAYER_ID)
        {
            return new CustomPlayerPersona();
        }

        return find_in_any_league(ds => ds.personaList.GetById(persona_id));
	}

	/// <summary>
	/// After the additive load, the method scans the root objects for a LeagueDataStore and files
	/// it under the league's type. If several roots carry one, the last one found stays. If none
	/// does, the slot stays null.
	/// </summary>
	private IEnumerator load_league_data_store(ILeagueInfo info)
	{
		yield return SceneManager.LoadSceneAsync(info.dataStoreScene, LoadSceneMode.Additive);

		Scene s = SceneManager.GetSceneByName(info.dataStoreScene);

		GameObject[] gos = s.GetRootGameObjects();

		for (int i = 0; i < gos.Length; ++i)
		{
			LeagueDataStore ds = gos[i].GetComponent<LeagueDataStore>();

			if (ds != null)
			{
				// Makes the store persistent before the scene is unloaded below, so that the store
				// survives the unload.
				MonoPersister.MakePersistent(ds.gameObject);

				m_data_stores[(int)info.leagueType] = ds;
			}
		}

		yield return SceneManager.UnloadSceneAsync(s);

		yield return Resources.UnloadUnusedAssets();
	}

	private void notify_league_changed()
	{
		GSProxy.OnLeagueChanged();
	}

	/// <summary>
	/// Starts at CUP and increments the enum until its int value reaches LEAGUE_COUNT. Each
	/// league's store scene finishes loading before that league's persona assets start loading.
	/// </summary>
	private IEnumerator init_stores()
	{
		LeagueType t = LeagueType.CUP;

		while ((int)t < LEAGUE_COUNT)
		{
			ILeagueInfo li = find_league_info(t);

			yield return load_league_data_store(li);

			yield return PersonaAssetWarehouse.LoadAssetsForLeague(t);

			t++;
		}
	}

	/// <summary>
	/// Does nothing if the requested league is already current, so setting CUP twice notifies only
	/// once. Because this is an iterator, nothing happens until the caller runs the returned
	/// enumerator, for example with StartCoroutine or a yield.
	/// </summary>
	private IEnumerator set_league(LeagueType league)
	{
		if (m_cur_league_info != null && m_cur_league_info.leagueType == league)
			yield break;

		m_cur_league_info = find_league_info(league);
		m_cur_data_store = m_data_stores[(int)league];

		notify_league_changed();
	}

	private IEnumerator init_default_league()
	{
		// make the default league the current league
		yield return set_league(DEFAULT_LEAGUE);
	}

	private IEnumerator init_cort()
	{
		// init stores
		yield return init_stores();

		// init league
		yield return init_default_league();

		m_inited = true;
	}
	
	/// <summary>
	/// The array must exist before StartCoroutine, because the coroutine runs synchronously up to
	/// its first yield inside load_league_data_store.
	/// </summary>
	protected override void Awake()
	{
		m_data_stores = new LeagueDataStore[LEAGUE_COUNT];

		StartCoroutine(init_cort());

		base.Awake();
	}

	/// <summary>
	/// The stores were made persistent, so they would outlive this manager unless they are
	/// destroyed here.
	/// </summary>
	protected override void OnDestroy()
	{
		for (int i = 0; i < m_data_stores.Length; ++i)
		{
			if (m_data_stores[i] != null)
				GameObject.Destroy(m_data_stores[i].gameObject);
		}

		base.OnDestroy();
	}
	
	ILeagueInfo ILeagueManager.GetCurrentLeagueInfo()
	{
		return m_cur_league_info;
	}
	
	ILeagueInfo ILeagueManager.GetLeagueInfo(LeagueType league)
	{
		return find_league_info(league);
	}
	
	/// <summary>
	/// Returns null until init_default_league has run set_league.
	/// </summary>
	ILeagueDataProvider ILeagueManager.GetCurrentLeagueDataProvider()
	{
		return m_cur_data_store;
	}
	
	/// <summary>
	/// Returns null for a league whose scene had no LeagueDataStore on a root object.
	/// </summary>
	ILeagueDataProvider ILeagueManager.GetLeagueDataProvider(LeagueType league)
	{
		return m_data_stores[(int)league];
	}

	bool ILeagueManager.CurrentLeagueMatches(LeagueType league)
	{
		if (m_cur_league_info != null && m_cur_league_info.leagueType == league)
			return true;

		return false;
	}

	IEnumerator ILeagueManager.SetCurrentLeague(LeagueType league)
	{
		return set_league(league);
	}

	IEventInfo ILeagueManager.GetEventInfoFromAnyLeagueByEventId(EventId event_id)
	{
		return get_event_info_from_any_league(event_id);
	}

	IPersona ILeagueManager.GetPersonaFromAnyLeagueByPersonaId(PersonaId persona_id)
	{
		return get_persona_from_any_league(persona_id);
	}

	/// <summary>
	/// For each store, FirstOrDefault gives null when no event set matches, which moves the search
	/// on to the next store.
	/// </summary>
	IEventSet ILeagueManager.GetEventSetFromAnyLeague(EventSetId id)
	{
		// Uses Linq. Is a sloppy solution, but the alternative is some roundabout, unwieldy solution.
		return find_in_any_league(ds => ds.multiplayerEventSets.Where(x => x.id == id).FirstOrDefault());
	}

    /// <summary>
    /// Checks these three league types by name, independently of LEAGUE_COUNT.
    /// </summary>
    public static bool IsValidLeague(LeagueType lt)
    {
        return lt == LeagueType.CUP || lt == LeagueType.XFINITY || lt == LeagueType.TRUCK;
    }
}
