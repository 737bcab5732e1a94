/*
 * Static helpers for multiplayer code. They find an event set by id in the game-state data or in a
 * given league's data, turn session types into display strings, find host and local users in a
 * user list, and look up lap counts.
 */
namespace DORNEMEX.Utility
{
	using DORNEMEX.GameState;
	using DORNEMEX.NG;
	using System.Collections.Generic;
	using DORNEMEX.Types;

	public static class MultiplayerUtil
	{
		/// <summary>
		/// Linear scan that returns the first set whose id matches, or null if none does.
		/// </summary>
		public static IEventSet FindEventSetGivenId(EventSetId event_set_id)
		{
			IEventSet[] configs = GSProxy.gameState.GetGameDataProvider().multiplayerEventSets;
			for (int i = 0; i < configs.Length; ++i)
			{
				if (configs[i].id == event_set_id)
				{
					return configs[i];
				}
			}
			return null;
		}

		public static IEventSet FindEventSetGivenId(EventSetId event_set_id, LeagueType league)
		{
			// Same search, but over the multiplayer event sets of the given league's data
			// provider, obtained from the LeagueManager singleton.
			IEventSet[] configs = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance
                .GetLeagueDataProvider(league).multiplayerEventSets;
			for (int i = 0; i < configs.Length; ++i)
			{
				if (configs[i].id == event_set_id)
				{
					return configs[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Unlisted session types return null, so callers must handle a null label.
		/// </summary>
		public static string ConvertLobbyTypeIntoString(NetGameSessionType sessionType)
		{
			switch (sessionType)
			{
				case NetGameSessionType.HOST:
					return "HOSTED";
				case NetGameSessionType.NORMAL:
					return "NORMAL";
				case NetGameSessionType.NO_RULES:
					return "NO RULES";
				case NetGameSessionType.DUEL:
					return "DUEL";
				default:
					return null;
			}
		}

		/// <summary>
		/// True only when a single user is both local and master. A local non-host together with a
		/// remote host gives false.
		/// </summary>
		public static bool IsLocalUserAlsoHost(IList<INetUser> userList)
		{
			foreach (INetUser user in userList)
			{
				if (user.isLocalUser && user.isMasterUser)
				{
                    return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first master user in list order, or null.
		/// </summary>
		public static INetUser FindHostUser(IList<INetUser> userList)
		{
			foreach (INetUser user in userList)
			{
				if (user.isMasterUser)
				{
					return user;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first local user in list order, or null.
		/// </summary>
		public static INetUser FindLocalUser(IList<INetUser> userList)
		{
			foreach (INetUser user in userList)
            {
                if (user.isLocalUser)
                {
                    return user;
                }
			}

			return null;
		}
		
		/// <summary>
		/// Resolves the race length to its info, then asks that info for the lap count of this
		/// event's id.
		/// </summary>
		public static int GetLapCount(IEventInfo ei, TrackSettingsConfig.RaceLengthType rl)
		{
			TrackSettingsConfig.RaceLengthInfo rli = TrackSettingsConfig.GetRaceLengthInfo(rl);
			return rli.GetLapCountForEvent(ei.id);
		}
	}
}
