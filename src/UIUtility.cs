/*
 * Switches the current league from a coroutine, doing nothing when the requested league already
 * matches.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_LoadinorriLio;

public static class UIUtility
{
	static bool should_hide_set_league_with_loading_screen() { return false; }
	public static IEnumerator UI_SetCurrentLeague( LeagueType league )
	{
		if (!LeagueManager.Instance.CurrentLeagueMatches(league))
		{
			// This check returns false, so the league switch is yielded on directly; the other
			// branch runs the same switch inside a loading screen shown by the window manager.
			if (should_hide_set_league_with_loading_screen())
			{
				Common_LoadinorriLioHandler loading_assets_handler = new Common_LoadinorriLioHandler( LeagueManager.Instance.SetCurrentLeague( league ), "LOADING ASSETS . . .");
				yield return MachUIWindowManager.DoScreen(loading_assets_handler);
			}
			else
				yield return LeagueManager.Instance.SetCurrentLeague( league );
		}
	}
}
