// Stand-in for the Steam client API (Steamworks.NET) and the SteamManager script that starts it.
// Nobody is signed in, no DLC is owned and nothing is paid for; only a test's own call through
// SteamStandIn changes that.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint v) { m_AppId = v; }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong v) { m_SteamID = v; }
	}

	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}

	/// <summary>The state of the Steam client on this machine; only tests change it.</summary>
	public static class SteamStandIn
	{
		internal static CSteamID? user;
		internal static string name = string.Empty;
		internal static bool stats_received;
		internal static readonly HashSet<string> pending = new HashSet<string>();
		static readonly Dictionary<ulong, HashSet<string>> stored = new Dictionary<ulong, HashSet<string>>();
		internal static readonly List<(AppId_t id, string name)> dlc = new List<(AppId_t, string)>();
		internal static readonly HashSet<uint> owned = new HashSet<uint>();
		// The app id the client reports for the running game.
		internal const uint AppId = 480;
		public static string InstallDir = AppContext.BaseDirectory.TrimEnd('/', '\\');

		/// <summary>The achievements Steam keeps for the user signed in now.</summary>
		public static HashSet<string> StoredAchievements
		{
			get
			{
				ulong id = SteamUser.GetSteamID().m_SteamID;
				if (!stored.TryGetValue(id, out HashSet<string> s)) stored[id] = s = new HashSet<string>();
				return s;
			}
		}

		public static void SignIn(ulong steam_id, string persona_name)
		{
			user = new CSteamID(steam_id);
			name = persona_name;
			stats_received = false;
			pending.Clear();
		}

		/// <summary>Back to the start: signed out, no DLC in the catalog, nothing owned or stored.</summary>
		public static void Reset()
		{
			user = null;
			name = string.Empty;
			stats_received = false;
			pending.Clear();
			stored.Clear();
			dlc.Clear();
			owned.Clear();
		}

		/// <summary>A DLC listed for the app in the store; owning it is separate.</summary>
		public static void AddDLC(uint app_id, string dlc_name) { dlc.Add((new AppId_t(app_id), dlc_name)); }
		public static void Own(uint app_id) { owned.Add(app_id); }
		internal static bool SignedIn { get { return user.HasValue; } }
	}

	/// <summary>No Steam client runs here to send a callback, so none is ever called.</summary>
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return SteamStandIn.user ?? new CSteamID(0); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return SteamStandIn.name; }

		/// <summary>There is no overlay to open.</summary>
		public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID)
		{
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(SteamStandIn.AppId); }
	}

	/// <summary>Achievements are set locally once the stats have come in, and kept by StoreStats.</summary>
	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			SteamStandIn.stats_received = SteamStandIn.SignedIn;
			return SteamStandIn.stats_received;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamStandIn.stats_received) return false;
			SteamStandIn.pending.Add(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamStandIn.stats_received) return false;
			SteamStandIn.StoredAchievements.UnionWith(SteamStandIn.pending);
			SteamStandIn.pending.Clear();
			return true;
		}
	}

	public static class SteamApps
	{
		public static int GetDLCCount() { return SteamStandIn.dlc.Count; }

		public static bool BGetDLCDataByIndex(int iDLC, out AppId_t pAppID, out bool pbAvailable, out string pchName, int cchNameBufferSize)
		{
			bool ok = iDLC >= 0 && iDLC < SteamStandIn.dlc.Count;
			pAppID = ok ? SteamStandIn.dlc[iDLC].id : new AppId_t(0);
			pbAvailable = ok;
			pchName = ok ? SteamStandIn.dlc[iDLC].name : string.Empty;
			if (pchName.Length >= cchNameBufferSize) pchName = pchName.Substring(0, cchNameBufferSize - 1);
			return ok;
		}

		/// <summary>Only DLC the signed-in user owns counts as installed.</summary>
		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return SteamStandIn.SignedIn && SteamStandIn.owned.Contains(appID.m_AppId);
		}

		public static uint GetAppInstallDir(AppId_t appID, out string pchFolder, uint cchFolderBufferSize)
		{
			pchFolder = appID.m_AppId == SteamStandIn.AppId ? SteamStandIn.InstallDir : string.Empty;
			return (uint)pchFolder.Length;
		}
	}
}

/// <summary>Starts the Steam client API.</summary>
public class SteamManager : UnityEngine.MonoBehaviour
{
	/// <summary>The API starts only when a user is signed in to the Steam client.</summary>
	public static bool Initialized { get { return Steamworks.SteamStandIn.SignedIn; } }
}
