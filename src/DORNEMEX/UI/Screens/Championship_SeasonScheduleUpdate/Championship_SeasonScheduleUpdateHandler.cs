/*
 * Runs the schedule update screen once without reading input. It reports awards, asks the screen
 * for the season-end or the normal animation depending on whether the season is finished, and then
 * returns HA_UNPRESENT. PlaySeasonEnd and PlayNormalEnd must match the names registered by
 * Championship_SeasonScheduleUpdate.
 */
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using System.Collections;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate {
public class Championship_SeasonScheduleUpdateHandler : AMachScreenHandler<Championship_SeasonScheduleUpdateReturn>
{
	public Championship_SeasonScheduleUpdateHandler()
		: base(typeof(Championship_SeasonScheduleUpdate).ToString(), HandlerAction.HA_PRESENT)
	{
	}

	protected override IEnumerator mach_transition_on()
	{
		yield return base.mach_transition_on(); // mach_load() & animation simultaneously
	}

	protected override IEnumerator mach_update()
	{
		//play awards
		check_for_awards();

		// play over time, play in chunks
		if(GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
		{
			yield return m_screen.DoAction("PlaySeasonEnd");
		}
		else
		{
			yield return m_screen.DoAction("PlayNormalEnd");
		}

		SetReturnValue(new Championship_SeasonScheduleUpdateReturn(HandlerAction.HA_UNPRESENT));
	}

	public override Championship_SeasonScheduleUpdateReturn GetExitValue()
	{
		return new Championship_SeasonScheduleUpdateReturn(HandlerAction.HA_EXIT);
	}

	/// <summary>
	/// START_SEASON is reported whenever the current event index is above 0, finished or not.
	/// Finishing awards follow only for a finished season outside career mode. TRUCK and XFINITY
	/// map to their own awards, and every other league type maps to the cup award. Bracket position
	/// 0, place 1, also reports the matching win award.
	/// </summary>
	private void check_for_awards()
	{
		//get the season progress
		ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
		if (DORNEMEX.Utility.SeasonProgressUtil.GetValidCurrentEventIndex() > 0)
		{
			AwardManager.NotifyAwardCompleted(AwardType.START_SEASON);
		}

		if (!sp.IsSeasonFinished())
		{
			return;
		}

		if(GSProxy.IsCareerMode())
		{
			// career doesn't need this stuff
			return;
		}

		//get our league and see whether we won
		//add one AwardType, season/series champion
		var leagueType = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
		AwardManager.NotifyAwardCompleted( leagueType == LeagueType.TRUCK ? AwardType.CHAMP_FINISH_TRUCK_SEASON : 
		                                  leagueType == LeagueType.XFINITY ? AwardType.CHAMP_FINISH_XFINITY_SEASON : AwardType.CHAMP_FINISH_CUP_SEASON);

		int place_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos() + 1;
		if(place_position == 1)
		{
			AwardManager.NotifyAwardCompleted( leagueType == LeagueType.TRUCK ? AwardType.CHAMP_WIN_TRUCK_SEASON :
			                                  leagueType == LeagueType.XFINITY ? AwardType.CHAMP_WIN_XFINITY_SEASON : AwardType.CHAMP_WIN_CUP_SEASON);
		}
	}
}
}
