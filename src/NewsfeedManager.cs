/*
 * Keeps the news list. A cached copy is read from temporary storage, checked against the server's
 * list of item ids and versions, topped up with newly downloaded items, sorted and written back.
 * The cache stores each item with an MD5 hash of its binary-serialized form, and on load drops any
 * item whose hash no longer matches. NewsfeedManager starts a load when constructed and on
 * StartUpdateProcess. It publishes the list only when a load finishes, so Items keeps returning
 * the previous list in the meantime.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

[Serializable]
class NewsfeedCacheData {
	[Serializable]
	private class CachedNewsfeedItem {
		public WebAPI.Responses.NewsItem item;
		public byte[] item_hash;
	}

	private CachedNewsfeedItem[] item;

	public class MD5HashCalculator {
		/// <summary>
		/// Serializes the object with BinaryFormatter and returns the MD5 of those bytes, or null
		/// if serialization or hashing throws.
		/// </summary>
		public static byte[] CalcHash(object o) {
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			try {
				bf.Serialize(ms, o);
				MD5 md5 = new MD5CryptoServiceProvider();
				return md5.ComputeHash(ms.ToArray());
			} catch(Exception e) {
				ms.Close();
			}
			return null;
		}
	}

	// Only the cache's own types may be read back from disk.
	private sealed class CacheBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			Type[] allowed = {
				typeof(NewsfeedCacheData),
				typeof(CachedNewsfeedItem),
				typeof(CachedNewsfeedItem[]),
				typeof(WebAPI.Responses.NewsItem)
			};
			for(int i = 0; i < allowed.Length; ++i) {
				if(allowed[i].FullName == typeName) return allowed[i];
			}
			throw new SerializationException("Unexpected type in newsfeed cache: " + typeName);
		}
	}

	private static bool are_byte_arrays_equal(byte[] a, byte[] b) {
		// A null hash never matches, so an item whose hash could not be computed is dropped on
		// load.
		if(a == null || b == null) return false;
		if(a.Length != b.Length) return false;
		for(int i = 0; i < a.Length; ++i) {
			if(a[i] != b[i]) return false;
		}
		return true;
	}

	/// <summary>
	/// Yields once per item while hashing, to spread the work over frames. Write errors are
	/// swallowed, leaving a partial or empty file.
	/// </summary>
	public static IEnumerator Serialize(Stream dst, List<WebAPI.Responses.NewsItem> l) {
		NewsfeedCacheData cd = new NewsfeedCacheData();

		cd.item = new CachedNewsfeedItem[l.Count];
		for(int i = 0; i < l.Count; ++i) {
			WebAPI.Responses.NewsItem ni = l[i];

			cd.item[i] = new CachedNewsfeedItem();
			cd.item[i].item = ni;
			cd.item[i].item_hash = MD5HashCalculator.CalcHash(ni);
			yield return null;
		}

		BinaryFormatter bf = new BinaryFormatter();
		try {
			bf.Serialize(dst, cd);
			yield break;
		} catch(Exception e) {
			// Do nothing.
		}
	}

	/// <summary>
	/// Yields null once per stored item, then yields the list of items whose hash still matches as
	/// the final value. A read failure, wrong type or missing array ends without producing a value.
	/// </summary>
	public static IEnumerator<List<WebAPI.Responses.NewsItem>> Deserialize(Stream src) {
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new CacheBinder();
		NewsfeedCacheData cd;
		try {
			object o = bf.Deserialize(src);
			cd = (o as NewsfeedCacheData);
		} catch(Exception e) {
			yield break;
		}

		if(cd == null || cd.item == null) yield break;

		List<WebAPI.Responses.NewsItem> dst = new List<WebAPI.Responses.NewsItem>();
		for(int i = 0; i < cd.item.Length; ++i) {
			yield return null;

			NewsfeedCacheData.CachedNewsfeedItem ni = cd.item[i];
			if(ni == null) continue;

			byte[] cur_hash = MD5HashCalculator.CalcHash(ni.item);
			if(!are_byte_arrays_equal(cur_hash, ni.item_hash)) continue;

			dst.Add(ni.item);
		}
		yield return dst;
	}
}

class NewsfeedManager : BaseSingleton<NewsfeedManager> {
	private WebAPI.IWWWService m_web;
	private List<WebAPI.Responses.NewsItem> m_list;
	private bool m_is_updating;

	private enum LoadDuration {
		AsFastAsPossible,
		TakeALongTime
	}

	public NewsfeedManager(WebAPI.IWWWService websrv) : base(BaseSingletonFlags.NONE) {
		m_web = websrv;
		m_list = new List<WebAPI.Responses.NewsItem>();
		// Both store flags start enabled until a server list response overwrites them in
		// update_list.
		g_is_store_enabled = true;
		g_is_ps4_store_enabled = true;
		DORNEMEXCoroutine.StartCoroutine(load_news_items(LoadDuration.AsFastAsPossible));
	}

	private static bool VERBOSE() { return false; }

	private static void log(String format, params object[] args) {
		if(VERBOSE()) {
		}
	}

	/// <summary>
	/// Only the first entry with the item's id counts. It returns its index when the versions are
	/// equal and -1 otherwise; for example, a cached item 5 at version 2 against remote 5.3 gives
	/// -1.
	/// </summary>
	private static int find_matching_item_in_list(WebAPI.Responses.NewsfeedItemVersion[] v, WebAPI.Responses.NewsItem item) {
		for(int i = 0; i < v.Length; ++i) {
			if(v[i].Id == item.Id) {
				return (v[i].Version == item.Version) ? i : -1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns null when the platform has no temporary storage or no newsfeed subfolder, and both
	/// cache functions then do nothing.
	/// </summary>
	private static String get_cache_filename() {
		IPlatformTemporaryStorage tmpdirsrv = PlatformProxy.platformFeatures.GetTemporaryStorage();
		if(tmpdirsrv == null) return null;
		String dir = tmpdirsrv.GetSubdir("newsfeed");
		if(dir == null) return null;
		return Path.Combine(dir, "cache.dat");
	}

	private static IEnumerator save_to_cache(List<WebAPI.Responses.NewsItem> l) {
		String fname = get_cache_filename();
		if(fname == null) yield break;

		FileStream fs;
		// FileMode.Create truncates any existing cache before the new data is written.
		try { fs = new FileStream(fname, FileMode.Create); } catch(Exception ex) { yield break; }

		yield return NewsfeedCacheData.Serialize(fs, l);
		fs.Dispose();
	}

	private static IEnumerator load_from_cache() {
		String fname = get_cache_filename();
		if(fname == null) yield break;

		FileStream sr;
		try { sr = new FileStream(fname, FileMode.Open); } catch(Exception ex) { yield break; }

		ProductiveCoroutine< List<WebAPI.Responses.NewsItem> > co =
			new ProductiveCoroutine<List<WebAPI.Responses.NewsItem>>(NewsfeedCacheData.Deserialize(sr));
		// The file is disposed after deserialization finishes, before the result is checked.
		yield return co;
		sr.Dispose();
		if(!co.HasValue()) yield break;

		List<WebAPI.Responses.NewsItem> l = co.Value();
		log("newsfeed: load_from_cache: loaded {0} items", l.Count);
		for(int i = 0; i < l.Count; ++i) {
			WebAPI.Responses.NewsItem item = l[i];
			log("newsfeed[{0}]: {1}.{2}: {3}", i, item.Id, item.Version, item.Title);
		}
		yield return l;
	}

	public static bool IsStoreEnabled() {
		return g_is_store_enabled;
	}

	public static bool IsPS4StoreEnabled() {
		return g_is_ps4_store_enabled;
	}

	private static bool g_is_store_enabled;
	private static bool g_is_ps4_store_enabled;

	/// <summary>
	/// Edits cur_items in place. Cached items still current on the server are kept, and the rest
	/// are removed. Items the server lists but the cache lacks are downloaded, and the result is
	/// sorted by Order. If the list request fails, cur_items is left untouched.
	/// </summary>
	private static IEnumerator update_list(WebAPI.IWWWService ws, List<WebAPI.Responses.NewsItem> cur_items) {
		ProductiveCoroutine<WebAPI.IWWWResult> co = new ProductiveCoroutine<WebAPI.IWWWResult>(ws.GetNewsfeedList());
		yield return co;
		if(!co.HasValue() || !(co.Value().Data() is WebAPI.Responses.NewsfeedListResponse)) yield break;

		WebAPI.Responses.NewsfeedListResponse lr = (co.Value().Data() as WebAPI.Responses.NewsfeedListResponse);
		if(lr == null) yield break;

		g_is_store_enabled = lr.is_store_enabled;
		g_is_ps4_store_enabled = lr.is_ps4_store_enabled;
		if(lr.version == null) lr.version = new WebAPI.Responses.NewsfeedItemVersion[0];
		log("newsfeed: remote list contains {0} elements.", lr.version.Length);
		for(int i = 0; i < lr.version.Length; ++i) {
			log("lr.version[{0}]: {1}.{2}", i, lr.version[i].Id, lr.version[i].Version);
		}

		// Remove any outdated/fresh items from the cached list and
		// filter the updated/new in (effectively) one operation.
		for(int i = 0; i < cur_items.Count; ++i) {
			int m = find_matching_item_in_list(lr.version, cur_items[i]);
			if(m >= 0) {
				log("newsfeed: item {0}.{1} already in cache.  Won't fetch", lr.version[m].Id, lr.version[m].Version);
				// Remove this item from the fetch queue.
				lr.version[m].Version = -1;
			} else {
				log("newsfeed: cached item {0}.{1} is obsolete.", cur_items[i].Id, cur_items[i].Version);
				// The decrement makes the next pass re-examine the index that the removal shifted
				// into place.
				cur_items.RemoveAt(i--);
			}
		}

		// Grab what's left in the fetch queue.
		for(int i = 0; i < lr.version.Length; ++i) {
			WebAPI.Responses.NewsfeedItemVersion v = lr.version[i];
			// Entries not marked -1 are still queued for download; an item that fails to download
			// is skipped, not retried.
			if(v.Version < 0) continue;

			ProductiveCoroutine<WebAPI.IWWWResult> costripe = new ProductiveCoroutine<WebAPI.IWWWResult>(ws.GetNewsfeedItem(v.Id));
			yield return costripe;
			if(!costripe.HasValue() || !(costripe.Value().Data() is WebAPI.Responses.NewsfeedItemResponse)) {
				log("newsfeed: item {0}.{1} failed to retrieve.", v.Id, v.Version);
				continue;
			}

			WebAPI.Responses.NewsfeedItemResponse item = (costripe.Value().Data() as WebAPI.Responses.NewsfeedItemResponse);
			cur_items.Add(item.post);
			log("newsfeed: item {0}.{1} updated.", v.Id, v.Version);
		}

		log("newsfeed: update_list complete: {0} items", cur_items.Count);
		// Sorts ascending by Order; items with equal Order may end up in any order.
		cur_items.Sort((WebAPI.Responses.NewsItem a, WebAPI.Responses.NewsItem b) => {
			return a.Order - b.Order;
		});
		for(int i = 0; i < cur_items.Count; ++i) {
			WebAPI.Responses.NewsItem item = cur_items[i];
			log("newsfeed[{0}]: {1}.{2}: {3}", i, item.Id, item.Version, item.Title);
		}
	}

	private IEnumerator load_news_items(LoadDuration ld) {
		m_is_updating = true;

		float t0 = UnityEngine.Time.time;
		ProductiveCoroutine<List<WebAPI.Responses.NewsItem>> cache_loader =
			new ProductiveCoroutine<List<WebAPI.Responses.NewsItem>>(load_from_cache());
		yield return cache_loader;
		List<WebAPI.Responses.NewsItem> l = (cache_loader.HasValue()) ? (cache_loader.Value()) : ((new List<WebAPI.Responses.NewsItem>()));

		// The feed shows no error dialog, the other way out of the service's failed state, so each
		// load and each submission clears it and tries the server again.
		m_web.ClearErrorState();
		yield return update_list(m_web, l);
		yield return save_to_cache(l);

		// A user-started refresh takes at least 3 seconds: if loading took 1.2 s, it waits a
		// further 1.8 s.
		if(ld == LoadDuration.TakeALongTime) {
			float elapsed = UnityEngine.Time.time - t0;
			if(elapsed < 3.0f) yield return new WaitForSeconds(3.0f - elapsed);
		}

		m_list = l;
		m_is_updating = false;
	}

	public List<WebAPI.Responses.NewsItem> Items() {
		return m_list;
	}

	public bool IsUpdating() {
		return m_is_updating;
	}

	public void StartUpdateProcess() {
		// A refresh already running, including the one started by the constructor, makes this call
		// a no-op.
		if(m_is_updating) return;
		DORNEMEXCoroutine.StartCoroutine(load_news_items(LoadDuration.TakeALongTime));
	}

	public void SubmitPostRaceAnalytics(WebAPI.PostRaceAnalyticsData d) {
		m_web.ClearErrorState();
		DORNEMEXCoroutine.StartCoroutine(m_web.SubmitPostRaceAnalytics(d));
	}
}
